using Chinchon;

namespace ChinchonTutorial
{
    /// <summary>
    /// Human draw: waits for Continue, which the draw action sets; otherwise it keeps the tutorial
    /// at step 7.
    /// </summary>
    public class PlayerDrawStateChinchonTutorial : ChinchonStateMachine
    {
        public PlayerDrawStateChinchonTutorial(int PlayerNumber = 0)
        {
            _current = new PlayerDrawDiscard();
            _current.Load(0, 3f);
            SetPlayerNumber(PlayerNumber);
        }

        private ChinchonFacadeTutorial Tutorial;

        public override void OnEnter()
        {
            Tutorial = UnityEngine.GameObject.Find("Scripter").GetComponent<ChinchonFacadeTutorial>();
            // Step 7 means this turn has been entered before, so a longer 2.5 s delay and the draw
            // message are shown again.
            if (Tutorial.CurrentCase == 7)
            {
                _current.Load(0, 2.5f);
                Tutorial.SetTutoMessage("ChinchonTutorial7", true);
            }
            else
                _current.Load(0, 0f);
        }

        public override void OnUpdate()
        {
            switch (_current.GetCurrentCase())
            {
                case 0:
                    //First we decide if the player wants to throw a card from the main deck or not
                    if (Continue)
                    {
                        Continue = false;
                        _current.Load(1);
                    }
                    else
                        Tutorial.CurrentCase = 7;
                    break;
                case 1:
                    OnExit();
                    break;
                default:
                    break;
            }
        }

        public override void OnExit()
        {
            OnExitCommonCode(ChinchonStatesEnum.PLAYER_DISCARD);
        }
    }
}
