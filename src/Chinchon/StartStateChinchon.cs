/*
 * Opening step of a round. OnEnter builds and shuffles the deck into the first physical container.
 * OnUpdate then walks through timed cases: the start message, the shuffle animation, the round
 * number, a coin toss that picks the first player, that player's name, the deal of seven cards
 * each, and turning the top card onto the second container. Seat 0 starts in PLAYER_DRAW and any
 * other seat starts in CPU.
 */
using System;
using Scripts.Alvimex;
using Scripts.Utils;
using ScriptableObjects;

/**
 * Clase que representa el estado de inicio del juego del Chinchon.
 * Se barajan las cartas y se muestran en juego. Se elije al azar el jugador que va a empezar la partida
 * y se reparten las cartas correspondientes al resto del mazo.
 */
namespace Chinchon
{
    public class StartStateChinchon : ChinchonStateMachine
    {
        private Sleep _sleep;
        private int _nextCardToFall;
        private int _currentCardsInDeck;
        private int _firstPlayer;

        public override void OnEnter()
        {
            _sleep = new Sleep();
            // The card count read here sets how long case 1 waits for the shuffle animation.
            _currentCardsInDeck = ScriptableObjects.MatchConfiguration.GetInstance().NumCardsInDeck;
            MainDeck.InitializeDeck(Animations);
            MainDeck.GenerateDeck();
            MainDeck.InitialShuffle(PhysicalsContainers[0].transform);

            _sleep.Load(0, 0f);
        }

        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                case 0:
                    Animations.ShowMessage("StartTheGame", "{localeKey}", 1.5f);
                    _sleep.Load(1, 1.5f);
                    break;
                case 1:
                    Animations.DeckShuffleAnimation(PhysicalsContainers[0].transform, -1, 0f);
                    // The wait grows with the deck: with 40 cards and a fall time of 0.05 seconds,
                    // it is 40 × 0.05 + 0.5 = 2.5 seconds.
                    _sleep.Load(2,
                        Animations.CARD_TIME_BETWEEN_FALLS * _currentCardsInDeck + 0.5f);
                    break;
                case 2:
                    Animations.ShowMessage("Round",
                        "{localeKey}: " + ScriptableObjects.MatchConfiguration.GetInstance().CurrentRound, 1.5f);
                    _sleep.Load(3, 1.5f);
                    break;
                case 3:
                    // The chosen seat is stored in _firstPlayer here, because cases 4 and 5 and
                    // OnExit read it later.
                    SelectFirstPlayerAndThrowCoin();
                    _sleep.Load(4, 1.5f);
                    break;
                case 4:
                    Animations.ShowMessage("StartXPlayer",
                        "{localeKey} " + ScriptableObjects.MatchConfiguration.GetInstance().GetPlayersNames()[
                            _firstPlayer], 1.5f);
                    // Waits only 0.5 seconds, so dealing begins while the 1.5-second name message
                    // is still showing.
                    _sleep.Load(5, 0.5f);
                    break;
                case 5: //Repartiendo Cartas:
                    _sleep.Load(6,
                        MainDeck.DealStartingCardsToPlayers(PhysicalsContainers[0], 7, _firstPlayer));
                    break;
                case 6:
                    // Moves the top card of the dealing pile onto the second container to start
                    // the discard pile.
                    _sleep.Load(7,
                        MainDeck.MoveTopCardToAnotherDeck(PhysicalsContainers[0], PhysicalsContainers[1]));
                    break;
                case 7:
                    _sleep.Stop();
                    OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
            ChinchonStatesEnum ChinchonNextState;
            // Seat 0 is the human, so a coin result of 0 leads to PLAYER_DRAW and 1 leads to CPU.
            if (_firstPlayer == 0)
            {
                ChinchonNextState = ChinchonStatesEnum.PLAYER_DRAW;
            }
            else
            {
                ChinchonNextState = ChinchonStatesEnum.CPU;
            }

            OnExitCommonCode(ChinchonNextState);
        }

        private void SelectFirstPlayerAndThrowCoin()
        {
            Random rnd = new Random();
            // Next(0, 2) returns 0 or 1; ThrowCoin receives true when the result is 0.
            _firstPlayer = rnd.Next(0, 2); // Este 2 indica hasta donde llega para la seleccion si juegan mas personas pues 3+
            Animations.ThrowCoin(_firstPlayer == 0);
        }
    }
}
