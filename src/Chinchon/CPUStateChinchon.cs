/*
 * Runs one CPU turn as a timed sequence of cases: read the CPU hand, let the IA choose between the
 * main deck and the top discard, reshuffle if the main deck ran empty, discard the card the IA
 * picks, then pass control on. Each case loads the next case number with a delay into the Sleep
 * object, and OnUpdate acts on its current case each call. The IA's IsCPUEnded answer decides both
 * how the discard is made and whether play goes to the player's draw or to closing the game.
 */
using Chinchon.IA;
using Scripts;
using ScriptableObjects;
using System.Collections.Generic;
using UnityEngine;

namespace Chinchon
{
    public class CPUStateChinchon : ChinchonStateMachine
    {
        private Sleep _sleep;
        private IChinchonIA _cpuIA;
        private IList<Cartas_Esp> _currentCPUCards;
        private bool _drawnFromMainDeck;



        /// <summary>
        /// NumPlayer indexes HandsUIContainers, so it must be a valid hand slot; the default 1 is
        /// also passed on to the IA.
        /// </summary>
        public CPUStateChinchon(IChinchonIA IA, int NumPlayer = 1)
        {
            this._cpuIA = IA;
            this._playerNumber = NumPlayer;
            IA.SetPlayerNumber(this._playerNumber);
        }

        public override void OnEnter()
        {
            this._sleep = new Sleep();
            this._sleep.Load(0, 0);
        }

        public override void OnUpdate()
        {
            switch (this._sleep.GetCurrentCase())
            {
                case 0:
                    UpdateUIHand();

                    this._sleep.Load(1, 1f);
                    break;
                case 1:
                    GameObject UI_DiscardContainer = PhysicalsContainers[1];
                    // The top discard is the last child of the discard container, and the IA
                    // weighs it against its hand to decide where to draw from.
                    Transform UI_LastCard = UI_DiscardContainer.transform.GetChild(UI_DiscardContainer.transform.childCount - 1);
                    Cartas_Esp LastCard = UI_LastCard.GetComponent<Cartas_Esp>();
                    this._drawnFromMainDeck = _cpuIA.DrawFromMainDeck(LastCard);


                    if (this._drawnFromMainDeck)
                    {
                        this.MainDeck.DrawACard(PhysicalsContainers[0], this._playerNumber, true, false, 0.5f);
                    }
                    else
                    {

                        this.MainDeck.DrawACard(PhysicalsContainers[1], this._playerNumber, false, false, 0.5f);
                    }

                    this._sleep.Load(2, 2f);
                    break;

                case 2:
                    // If the draw just emptied the main deck, ChinchonShuffle is run on both
                    // containers and its return value becomes the wait before case 3.
                    if (PhysicalsContainers[0].transform.childCount > 0)
                    {
                        this._sleep.Load(3, 0f);
                    }
                    else
                    {
                        this._sleep.Load(3, this.MainDeck
                            .ChinchonShuffle(PhysicalsContainers[0].transform, PhysicalsContainers[1].transform));
                    }

                    break;

                case 3:
                    // Read again so the IA sees the card drawn in case 1 before it chooses its
                    // discard.
                    UpdateUIHand();
                    Cartas_Esp CardToDiscard = _cpuIA.CardToBeDiscarded();
                    if (_cpuIA.IsCPUEnded())
                    {
                        this.MainDeck.DiscardACardInADeck(PhysicalsContainers[1], this._playerNumber,
                            CardToDiscard, false, 0.5f);
                    }
                    else
                    {
                        this.MainDeck.DiscardACardInADeck(PhysicalsContainers[1], this._playerNumber,
                            CardToDiscard, true, 0.5f);
                    }

                    this._sleep.Load(4, 1.5f);
                    break;
                case 4:
         
                   _cpuIA.DrawFromMainDeck(null);
                   
                    this._sleep.Stop();
                    this._cpuIA.SetHand(this._currentCPUCards);
                   
                   this.OnExit();

                    break;
            }
        }

        public override void OnExit()
        {

            // Ending the round sends the game to CLOSE_GAME; otherwise the human player draws
            // next.
            if (!_cpuIA.IsCPUEnded())
                this.OnExitCommonCode(ChinchonStatesEnum.PLAYER_DRAW);
            else
                this.OnExitCommonCode(ChinchonStatesEnum.CLOSE_GAME);

        }

        private void UpdateUIHand()
        {
            this._currentCPUCards = new List<Cartas_Esp>();
            Transform UIHand = this.MainDeck.HandsUIContainers[this._playerNumber].transform;
            for (int i = 0; i < UIHand.childCount; i++)
            {
                this._currentCPUCards.Add(UIHand.GetChild(i).GetComponent<Cartas_Esp>());
            }
            this._cpuIA.SetHand(this._currentCPUCards);
        }
    }

    
}
