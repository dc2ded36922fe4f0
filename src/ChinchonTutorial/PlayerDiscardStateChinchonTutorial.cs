/*
 * Runs the human's discard in the tutorial as a sequence of timed cases. It waits for tutorial
 * steps 3 and 4 while showing ChinchonTutorial4 and ChinchonTutorial5, then waits for the facade's
 * SetThrownCard to supply a card and discards it onto PhysicalsContainers[1]. The close toggle is
 * made non-interactable on every frame of the first three cases, which overrides the facade
 * enabling it right after OnEnter. On exit it goes to CLOSE_GAME when the player chose to close,
 * and otherwise to the CPU turn.
 */
using Chinchon;
using UnityEngine;
using UnityEngine.UI;
namespace ChinchonTutorial
{
    public class PlayerDiscardStateChinchonTutorial : ChinchonStateMachine
    {
        private Sleep _sleep;
        private ChinchonFacadeTutorial Tutorial;

        public PlayerDiscardStateChinchonTutorial(Toggle CloseToggle, int NumPlayer = 0)
        {
            this.PlayerCloseToggle = CloseToggle;
            this._playerNumber = NumPlayer;
        }

        public override void OnEnter()
        {
            this.Tutorial = GameObject.Find("Scripter").GetComponent<ChinchonFacadeTutorial>();
            this._sleep = new Sleep();
            this.PlayerCloseToggle.interactable = false;
        }
        public override void OnUpdate()
        {
            switch (this._sleep.GetCurrentCase())
            {
                case 0:
                    this.PlayerCloseToggle.interactable = false;
                    if (this.Tutorial.CurrentCase == 3)
                    {
                        this._sleep.Load(1, .5f);
                    }
                    else
                        this.Tutorial.SetTutoMessage("ChinchonTutorial4", true);
                    break;
                case 1:
                    if (this.Tutorial.CurrentCase == 4)
                    {
                        // If closing was chosen, this greys out cards that cannot be dropped
                        // before the player may throw.
                        this.Tutorial.SwitchPlayerCards();
                        this.PlayerCloseToggle.interactable = false;
                        this._sleep.Load(2, .5f);
                    }
                    else
                       this.Tutorial.SetTutoMessage("ChinchonTutorial5", true);
                    break;
                case 2:
                    if (this.ThrownCard != null)
                    {
                        this.PlayerCloseToggle.interactable = false;
                        if (!this.IsPlayerClosing())
                        {
                            // The fourth argument is true when the player is not closing and false
                            // when closing; the next case waits one second either way.
                            this.MainDeck.DiscardACardInADeck(PhysicalsContainers[1], this._playerNumber,
                                this.ThrownCard, true, .5f);
                        }
                        else
                        {
                            this.MainDeck.DiscardACardInADeck(PhysicalsContainers[1], this._playerNumber,
                                this.ThrownCard, false, .5f);
                        }
                        this._sleep.Load(3, 1f);
                    }
                    
                    break;
                case 3:
                    // Cleared so the card is not reused the next time this state runs.
                    this.ThrownCard = null;
                    this._sleep.Stop();
                    this.OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
            // The closing choice is captured before the toggle is hidden, and it selects
            // CLOSE_GAME or CPU as the next state.
            bool isClosing = this.IsPlayerClosing();
            PlayerCloseToggle.gameObject.SetActive(false);
            if (!isClosing)
                this.OnExitCommonCode(ChinchonStatesEnum.CPU);
            else
                this.OnExitCommonCode(ChinchonStatesEnum.CLOSE_GAME);
        }
    }
}
