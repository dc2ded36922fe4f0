/*
 * Sets up and deals the tutorial round. OnEnter finds the facade, builds the deck and stacks
 * PhysicalsContainers[0] through InitialShuffle with a fixed array, and OnUpdate then steps
 * through timed cases. It waits for tutorial step 0, plays the shuffle animation, and waits for
 * step 1 while showing ChinchonTutorial2. It then calls DealStartingCardsToPlayers with a hand
 * size of 7 from _firstPlayer, moves the top card onto PhysicalsContainers[1] and exits.
 * _firstPlayer is only ever 0, so OnExit leads to PLAYER_DRAW.
 */
using Chinchon;
using Scripts;
using ScriptableObjects;
using UnityEngine;

namespace ChinchonTutorial
{
    public class StartStateChinchonTutorial : ChinchonStateMachine
    {
        

        private Sleep _sleep;
        private int _nextCardToFall;
        private int _currentCardsInDeck;
        private int _firstPlayer;
        private ChinchonFacadeTutorial Tutorial;


        public override void OnEnter()
        {
            this.Tutorial = GameObject.Find("Scripter").GetComponent<ChinchonFacadeTutorial>();
            this._sleep = new Sleep();
            // The card count is used only to size the wait after the shuffle animation.
            this._currentCardsInDeck = ScriptableObjects.MatchConfiguration.GetInstance().NumCardsInDeck;
            this.MainDeck.InitializeDeck(this.Animations);
            this.MainDeck.GenerateDeck();
            this.MainDeck.InitialShuffle(PhysicalsContainers[0].transform, new int[]
 {
                8,3,7,3,8,3,12,3,11,
                27,19,27,19,26,9,7
 });

            this._sleep.Load(0, 0);
        }

        public override void OnUpdate()
        {
            switch (this._sleep.GetCurrentCase())
            {
                case 0:
                    if (Tutorial.CurrentCase == 0)
                        this._sleep.Load(1, 0);
                    break;
                case 1:
                    Animations.DeckShuffleAnimation(PhysicalsContainers[0].transform, -1, 0);                   
                    // Wait equals one fall per card plus half a second; for example, with 40 cards
                    // and a fall time of 0.03 that is 1.7 seconds.
                    _sleep.Load(2, Animations.CARD_TIME_BETWEEN_FALLS * _currentCardsInDeck + 0.5f);
                    break;

                case 2:
                    if (Tutorial.CurrentCase == 1)
                    {
                        this._sleep.Load(5, 0);
                    }
                    else
                    {
                        Tutorial.SetTutoMessage("ChinchonTutorial2", true);
                        // Set every frame while waiting. With the int default also 0, the human
                        // always opens.
                        this._firstPlayer = 0;
                    }
                    break;
                case 5:
                    // Each of these cases waits for the duration returned by its deck call before
                    // moving on.
                    this._sleep.Load(6, this.MainDeck.DealStartingCardsToPlayers(this.PhysicalsContainers[0], 7, this._firstPlayer));
                    break;
                case 6:
                    this._sleep.Load(7, this.MainDeck.MoveTopCardToAnotherDeck(this.PhysicalsContainers[0], this.PhysicalsContainers[1]));
                    break;
                case 7:
                    this._sleep.Stop();
                    this.OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
            ChinchonStatesEnum NextState;
            // A nonzero first player would give the first turn to the CPU state.
            if (this._firstPlayer == 0)
            {
                NextState = ChinchonStatesEnum.PLAYER_DRAW;
            }
            else
            {
                NextState = ChinchonStatesEnum.CPU;
            }
            this.OnExitCommonCode(NextState);
        }

       
    }


}
