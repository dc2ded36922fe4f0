using Chinchon;
using Scripts.Alvimex;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ChinchonTutorial
{
    /// <summary>
    /// Calculation state after all cards have been sorted and shown to the player and the cpu.
    /// Set indexes: 0 player, 1 cpu.
    /// </summary>
    public class CalculationStateChinchonTutorial : ChinchonStateMachine
    {
        /// <summary>
        /// Closes the round: shrinks the closer's panel, lays out both meld containers, then after
        /// 0.5 s hides them and goes to END_GAME.
        /// </summary>
        private Sleep _sleep;
        ChinchonFacadeTutorial Tutorial;
        public override void OnEnter()
        {
            _sleep = new Sleep();
            _sleep.Load(0, 0);
            // The facade is looked up by the object name Scripter, so that object must exist in
            // the scene.
            Tutorial = GameObject.Find("Scripter").GetComponent<ChinchonFacadeTutorial>();
        }

        public override void OnUpdate()
        {
            //Player close sends the control directly here betting in a 7 card/chinchon close in his turn.
            //Its the only option that can skip the choose background state
            switch (_sleep.GetCurrentCase())
            {
                case 0:
                    Tutorial.SetTutoMessage("ChinchonTutorial14", true);
                    //First we move both cpu's cards one containers down in its calculation screen
                    var aux = Tutorial.CalculationPanels.GetChild(Tutorial._closingPlayer);
                    //Player 1 now only calculates its cards on its container; none movement experimented
                    var mainPanel = Tutorial.MainPanel.transform;
                    // _playerNumber was set to the closer by the facade before this OnEnter, so it
                    // matches _closingPlayer.
                    var bgPanel = Tutorial.CalculationPanels.GetChild(_playerNumber).GetChild(1).GetChild(0);
                    Animations.ScaleUIElement(aux.gameObject, 0.75f, 0.5f);
                    Animations.MoveUIElementToAnotherPosition(bgPanel.gameObject, mainPanel.GetChild(1).position, 0.5f);
                    //Now we relocate the cards in a printable position based on player size and matches rather than setup
                    //They need to be printed in the UI cards container as well.
                    Tutorial.ScreenBlocker.SetActive(true);
                    //Move theplayer cards from main deck to UI deck
                    _sleep.Load(1, 0.5f);
                    //We need to change parent containers and positions of the listed cards and its
                    var playerMatchContainer1 = aux.GetChild(0).GetChild(0).GetChild(0);
                    var matchContainer1 = aux.GetChild(0).GetChild(0).GetChild(0).GetChild(0);
                    var cpuMatchContainer2 = aux.GetChild(1).GetChild(0).GetChild(0);
                    var matchContainer2 = aux.GetChild(1).GetChild(0).GetChild(0).GetChild(0);
                    // Both meld layouts take the closer's hand; only the first call passes true.
                    var playerHand = Tutorial.NewDeck.HandsUIContainers[_playerNumber].transform;
                    // Scale the match containers based on the number of cards in playerContainer and move cards to the respective places
                    Animations.SetMatchContainerSizeAndMoveCards(mainPanel, playerMatchContainer1, matchContainer1,
                        playerHand, true);
                    Animations.SetMatchContainerSizeAndMoveCards(mainPanel, cpuMatchContainer2, matchContainer2,
                        playerHand);
                    
                    break;
                case 1:
                    aux = Tutorial.CalculationPanels.GetChild(Tutorial._closingPlayer);
                    aux.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
                    aux.GetChild(1).GetChild(0).GetChild(0).gameObject.SetActive(false);
                    Tutorial.ScreenBlocker.SetActive(false);
                    OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
            OnExitCommonCode(ChinchonStatesEnum.END_GAME);
            
        }
    }
}
