using System.Linq;
using Chinchon;
using Scripts.Utils;
using ScriptableObjects;
using UnityEngine;
using UnityEngine.UI;

namespace ChinchonTutorial
{
    /// <summary>
    /// State tochoose background of each hand for the further calculation
    /// </summary>
    public class SelectHandStateChinchonTutorial : ChinchonStateMachine
    {
        /// <summary>
        /// Waits for the Continue button, which the facade enables once melds are valid; it does
        /// not clear Continue.
        /// </summary>
        private Sleep _sleep;

        public override void OnEnter()
        {
            _sleep = new Sleep();
            _sleep.Load(0, 0);
        }

        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                //This state and its timing is not different from a player game.
                case 0:
                    if (Continue)
                    {
                        _sleep.Load(1);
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
