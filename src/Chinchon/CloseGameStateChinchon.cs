using Scripts.Alvimex;
using Scripts.Utils;
using ScriptableObjects;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.Serialization;

/**
 * Clase que representa el estado Cerrar Juego en la Maquina de Estados del Chinchon que trata con la operativa y modo
 * de funcionamiento del modo cerrar el juego, que finaliza la ronda de puntos del juego
 */

namespace Chinchon
{
    public class CloseGameStateChinchon : ChinchonStateMachine
    {
        private Sleep _sleep;

        /// <summary>
        /// Case 0 with no delay makes the first OnUpdate show the closing message at once.
        /// </summary>
        public override void OnEnter()
        {
            _sleep = new Sleep();
            _sleep.Load(0, 0f);
        }

        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                case 0:
                    // "{localeKey}" is left for ShowMessage to fill in, so the key text follows
                    // the player's name.
                    var ResultText = ("InitialExclamation".GetStringForUI() + ClosingPlayerName() + " {localeKey}!");
                    float Time = Animations.ShowMessage("PlayerClosesGame", ResultText, 2f);
                    // Waits as long as ShowMessage says the message lasts before moving on to hand
                    // selection.
                    _sleep.Load(1, Time);
                    break;
                case 1:
                    _sleep.Stop();
                    OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
            OnExitCommonCode(ChinchonStatesEnum.SELECT_HAND);
        }
    }
}
