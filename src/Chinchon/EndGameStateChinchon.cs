/*
 * End-of-round state that waits for the shared Continue flag and then stops its step counter.
 * OnExit requests no next state, so the machine stays here after case 1.
 */
using UnityEngine;
using System.Collections.Generic;
using Scripts.Alvimex;
using Scripts.Utils;
using static ScriptableObjects.MatchConfiguration;

/**
 * Clase que representa el estado Fin del Juego de la Maquina de Estados del Chinchon.
 */
namespace Chinchon
{
    public class EndGameStateChinchon : ChinchonStateMachine
    {
        private Sleep _sleep;
        private IA.IChinchonIA _cpuIA;
        private IList<Cartas_Esp> _currentCPUCards;
        private bool _drawnFromMainDeck;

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
                    // Nothing moves on until an outside caller sets Continue. The flag is cleared
                    // at once so it is not consumed twice.
                    if (Continue)
                    {
                        Continue = false;
                        _sleep.Load(1, 0f);
                    }

                    break;
                case 1:
                    _sleep.Stop();
                    OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
        }
    }
}
