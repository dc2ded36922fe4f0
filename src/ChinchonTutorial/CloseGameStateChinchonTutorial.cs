/*
 * Holds the round-closing tutorial step. On entry it finds the tutorial facade on the Scripter
 * object, then shows ChinchonTutorial6 each frame until tutorial step 5 is reached. After a
 * quarter-second pause it hands over to SELECT_HAND.
 */
using Chinchon;
using Scripts.Utils;
using UnityEngine;

namespace ChinchonTutorial
{
    public class CloseGameStateChinchonTutorial : ChinchonStateMachine
    {
        private Sleep _sleep;
        private ChinchonFacadeTutorial Tutorial;
        public override void OnEnter()
        {
           Tutorial = GameObject.Find("Scripter").GetComponent<ChinchonFacadeTutorial>();
            
            
            _sleep = new Sleep();
            _sleep.Load(0, 0);
        }

        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                case 0:
                    // Step 5 arrives only through the facade's Clicked, so this state stays here
                    // until the message is dismissed.
                    if (Tutorial.CurrentCase == 5)
                    {
                        _sleep.Load(1, 0.25f);
                    }
                    else
                        Tutorial.SetTutoMessage("ChinchonTutorial6", true);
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
