/*
 * Runs the CPU player's turn in the Chinchon tutorial as a frame-driven sequence of cases. Each
 * case hands the next case number to Sleep.Load, and OnUpdate acts on whichever case Sleep
 * reports. The turn reads the CPU hand into the IA and lets the IA choose between the main deck
 * and the top discard. If the main deck is left empty, the discard pile is reshuffled into it. The
 * IA's chosen card is then discarded, and the turn hands over to the player or closes the game.
 * _currentCPUCards is rebuilt by UpdateUIHand and reused by the last case.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ChinchonTutorial
{
    public class CPUStateChinchonTutorial : Chinchon.ChinchonStateMachine
    {
        /// <summary>
        /// Drives the case sequence in OnUpdate; OnEnter recreates it so every turn starts again at
        /// case 0.
        /// </summary>
        private Sleep _sleep;
        private Chinchon.IA.IChinchonIA _cpuIA;

        /// <summary>
        /// Snapshot of the CPU hand taken by the most recent UpdateUIHand call.
        /// </summary>
        private IList<Cartas_Esp> _currentCPUCards;
        private bool _drawnFromMainDeck;
        /// <summary>
        /// Takes the player as the same criteria as the library function, where the arg "player" goes from 1-5
        /// </summary>
        /// <param name="NumPlayer"></param>
        public CPUStateChinchonTutorial(Chinchon.IA.IChinchonIA IA, int NumPlayer = 1)
        {
            _cpuIA = IA;
            // _playerNumber is inherited and also indexes MainDeck.HandsUIContainers in
            // UpdateUIHand, so it must match the CPU hand's position there.
            _playerNumber = NumPlayer;
            IA.SetPlayerNumber(_playerNumber);
        }

        
        public override void OnEnter()
        {
            _sleep = new Sleep();
            _sleep.Load(0, 0);
        }
        
        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                case 0:
                    UpdateUIHand();
                    _sleep.Load(1, 1);
                    break;
                
                case 1:
                    // PhysicalsContainers[1] is the discard pile and [0] the main deck, as the
                    // draw and discard calls below use them; the top card is the last child, so
                    // the pile must not be empty here.
                    var contentTrans = PhysicalsContainers[1].transform;
                    var topDiscard = contentTrans.GetChild(contentTrans.childCount - 1);
                    // The IA sees the top discard and returns true to draw blind from the main
                    // deck, false to take that discard.
                    _drawnFromMainDeck = _cpuIA.DrawFromMainDeck(topDiscard.GetComponent<Cartas_Esp>());
                    
                    if (_drawnFromMainDeck)
                    {
                        MainDeck.DrawACard(PhysicalsContainers[0], _playerNumber, true);
                    }
                    else
                    {
                        MainDeck.DrawACard(PhysicalsContainers[1], _playerNumber, false);
                    }
                    
                    _sleep.Load(2, 2);
                    break;
                
                case 2:
                    // A non-empty main deck goes straight to case 3; otherwise the discard pile is
                    // shuffled back into it, and the value ChinchonShuffle returns becomes the
                    // second argument of Load.
                    if (PhysicalsContainers[0].transform.childCount > 0)
                    {
                        _sleep.Load(3, 0);
                    } else
                    {
                        _sleep.Load(3, MainDeck.ChinchonShuffle(PhysicalsContainers[0].transform,PhysicalsContainers[1].transform));
                    }
                    break;
                
                case 3:
                    // The hand is read again so the IA chooses its discard from the hand that
                    // includes the card just drawn.
                    UpdateUIHand();
                    var cardToBeDiscarded = _cpuIA.CardToBeDiscarded();
                    // The two calls differ only in their last argument, false once the IA reports
                    // it has ended and true otherwise.
                    if (_cpuIA.IsCPUEnded())
                    {
                        MainDeck.DiscardACardInADeck(PhysicalsContainers[1], _playerNumber, cardToBeDiscarded, false);
                    } else
                    {
                        MainDeck.DiscardACardInADeck(PhysicalsContainers[1], _playerNumber, cardToBeDiscarded, true);
                    }
                  
                    _sleep.Load(4, 1.5f);
                    break;
                
                case 4:
                    _cpuIA.DrawFromMainDeck(null);
                    _sleep.Stop();
                    // Gives the IA the list built in case 3, which was taken before the discard.
                    _cpuIA.SetHand(_currentCPUCards);
                    OnExit();
                    break;
            }
        }
        
        public override void OnExit()
        {
            // The same IsCPUEnded check that shaped the discard also picks the next state:
            // PLAYER_DRAW normally, CLOSE_GAME when the CPU has ended.
            if (!_cpuIA.IsCPUEnded())
                OnExitCommonCode(Chinchon.ChinchonStatesEnum.PLAYER_DRAW);
            else
                OnExitCommonCode(Chinchon.ChinchonStatesEnum.CLOSE_GAME);
        }

        private void UpdateUIHand()
        {
            // Builds a new list on each call, in the order of the hand container's children, and
            // gives it to the IA.
            _currentCPUCards = new List<Cartas_Esp>();
            var contentTrans = MainDeck.HandsUIContainers[_playerNumber].transform;
            
            for (int i = 0; i < contentTrans.childCount; i++)
            {
                _currentCPUCards.Add(contentTrans.GetChild(i).GetComponent<Cartas_Esp>());
            }
            
            _cpuIA.SetHand(_currentCPUCards);
        }
        
    }
}
