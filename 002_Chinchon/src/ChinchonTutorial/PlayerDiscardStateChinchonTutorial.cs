using Chinchon;
using UnityEngine.UI;

namespace ChinchonTutorial
{
    /// <summary>
    /// Discard turn shared by the human (0) and the CPU (1), gated by tutorial step numbers; case 4
    /// is never loaded.
    /// </summary>
    public class PlayerDiscardStateChinchonTutorial : ChinchonStateMachine
    {
        public PlayerDiscardStateChinchonTutorial(Toggle CloseToggle, int PlayerNumber)
        {
            _toggleCloseToggle = CloseToggle;
            _current = new PlayerDrawDiscard();
            _current.Load(0, 0.1f);
            SetPlayerNumber(PlayerNumber);
        }

        private ChinchonFacadeTutorial Tutorial;
        private Toggle _toggleCloseToggle;

        public override void OnEnter()
        {
            // The facade is looked up by the object name Scripter, so that object must exist in
            // the scene.
            Tutorial = UnityEngine.GameObject.Find("Scripter").GetComponent<ChinchonFacadeTutorial>();

            if (GetPlayerNumber() == 0)
            {
                // The timer is reset only when returning at the expected step; otherwise a message
                // is shown and the case reached earlier is kept.
                if(Tutorial.CurrentCase == 10)
                    _current.Load(0, 0.1f);
                else
                {
                    Tutorial.SetTutoMessage("ChinchonTutorial7", true);
                }
                
                
            }
            else
            {
                if(Tutorial.CurrentCase == 8)
                    _current.Load(0, 0.1f);
                else
                {
                    Tutorial.SetTutoMessage("ChinchonTutorial4", true);
                }
            }
                
            
        }

        public override void OnUpdate()
        {
            switch (_current.GetCurrentCase())
            {
                //Only show a close game message if that's the player's thought and has a possibility
                case 0:
                    if (GetPlayerNumber() == 0)
                    {
                        // The human moves on only at tutorial steps 11 or 12; the other player
                        // moves on after a 2 s wait.
                        if (Tutorial.CurrentCase == 11 || Tutorial.CurrentCase == 12)
                        {
                            _current.Load(1);
                        } 
                    }
                    else
                        _current.Load(1, 2f);
                    break;
                //Wait for Player click to validate the closing action
                case 1:
                    if (Continue)
                    {
                        //Allow that player to have a chance to say yes or no
                        _current.Load(2);
                        Continue = false;
                    }
                    else if (GetPlayerNumber() != 0)
                    {
                        // The opponent's branch forces step 9 and shows Continue, because its side
                        // does not use the toggle as a button.
                        Tutorial.CurrentCase = 9;
                        //This is needed but only for the opponent which is not using that icon as a button.
                        Tutorial.ContinueButton.SetActive(true);
                    }
                    else
                    {
                        Tutorial.SetTutoMessage("ChinchonTutorial8", true);
                    }

                    break;
                case 2:
                    // Unity's overloaded bool test: false when the toggle is null or destroyed.
                    if (_toggleCloseToggle)
                    {
                        if (_toggleCloseToggle.isOn && _current.IsChanged())
                        {
                            _current.Load(3);
                        }
                        else if (!_toggleCloseToggle.isOn && _current.IsChanged())
                        {
                            _toggleCloseToggle.gameObject.SetActive(false);
                            _current.Load(5);
                        }
                        else
                        {
                            // Repeats every frame until the toggle changes state.
                            Tutorial.CurrentCase = 13;
                            Tutorial.SetTutoMessage("ChinchonTutorial11",true);
                        }
                    }
                    else
                    {
                        Tutorial.CurrentCase = 10;
                        ThrownCard = null;
                        _current.Load(6);
                    }

                    break;
                case 3:
                    OnExit();
                    break;
                case 5:
                    Tutorial.SwitchPlayerCards();
                    _current.Load(6);
                    break;
                case 6:
                    ThrownCard = null;
                    OnExit();
                    break;
                default:
                    break;
            }
        }

        public override void OnExit()
        {
            // The toggle state picks the next state and is read before the toggle is hidden.
            OnExitCommonCode(_toggleCloseToggle.isOn ? ChinchonStatesEnum.CLOSE_GAME : ChinchonStatesEnum.PLAYER_DRAW);
            _toggleCloseToggle.gameObject.SetActive(false);
        }
    }
}
