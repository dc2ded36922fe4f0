/*
 * Hand-selection step that waits for the shared Continue flag, then moves to the CALCULATION
 * state.
 */
using UnityEngine;
using Scripts.Alvimex;
using Scripts.Utils;
using static ScriptableObjects.MatchConfiguration;
using ScriptableObjects;

/**
 * Clase que representa el estado Seleccion Mano de la Maquina de Estados del Chinchon.
 */

namespace Chinchon
{
    public class SelectHandStateChinchon : ChinchonStateMachine
    {
        private Sleep _sleep;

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
                    // An outside caller must set Continue. The flag is cleared as soon as it is
                    // seen, so the next state starts with it false.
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
            OnExitCommonCode(ChinchonStatesEnum.CALCULATION);
        }
    }
}
