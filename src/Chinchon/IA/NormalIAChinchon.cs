/*
 * Chooses moves for a computer opponent from the hand given to SetHand. Every public query
 * rebuilds meld candidates by number and by straight flush, chooses melds, records them under the
 * assigned seat through SetPlayerMatchs, sets the end flag and picks a discard. The steps match
 * EasyIAChinchon with one exception: the end flag can also be raised with six melded cards when a
 * low card is left over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scripts.Alvimex;
using Scripts.Utils;
using ScriptableObjects;
using static ScriptableObjects.MatchConfiguration;

namespace Chinchon.IA
{
    public class NormalIAChinchon : IChinchonIA
    {
        int _numberOfCardsInDeck = ScriptableObjects.MatchConfiguration.GetInstance().NumCardsInDeck;
        bool _endGame = false;
        /// <summary>
        /// Holds the cards in the melds chosen by the latest CalculateHand run. DrawFromMainDeck
        /// compares its size across two runs.
        /// </summary>
        IList<Cartas_Esp> _selectedHand = new List<Cartas_Esp>();
        private IList<Cartas_Esp> _cardsCPU;
        private List<Cartas_Esp> _goalChinchon;
        private List<List<Cartas_Esp>> _goalMatchesNumbersList;
        private List<List<Cartas_Esp>> _goalMatchesStraightFlushesList;
        private Cartas_Esp _dropCard;
        private int _playerNumber;

        public bool IsCPUEnded()
        {
            return _endGame;
        }

        public void SetHand(IList<Cartas_Esp> Cards)
        {
            _cardsCPU = Cards;
        }

        /// <summary>
        /// The first run measures the melds from the hand alone, and the second measures them with
        /// the discard top card added. The method returns false only on growth: for example, 6
        /// melded cards rising to 7 means take the discard. The state left behind belongs to the
        /// second run.
        /// </summary>
        public bool DrawFromMainDeck(Cartas_Esp DiscardDeckTopCard)
        {
            FillMatchesLists();
            var initialHandSize = _selectedHand.Count;

            FillMatchesLists(DiscardDeckTopCard);
            var newHandSize = _selectedHand.Count;

            if (newHandSize > initialHandSize) return false;

            return true;
        }

        public Cartas_Esp CardToBeDiscarded()
        {
            FillMatchesLists();
            return _dropCard;
        }

        private void FillMatchesLists(Cartas_Esp RevealedCard = null)
        {
            _goalChinchon = new List<Cartas_Esp>();
            _goalMatchesNumbersList = new List<List<Cartas_Esp>>();
            _goalMatchesStraightFlushesList = new List<List<Cartas_Esp>>();

            var cardsToBeProcessed = Cartas_Esp.SortListBySuitAsc(_cardsCPU);

            // The added card is re-sorted into the working list so that both match searches treat
            // it like a hand card.
            if (RevealedCard != null)
            {
                cardsToBeProcessed.Add(RevealedCard);
                cardsToBeProcessed = Cartas_Esp.SortListBySuitAsc(cardsToBeProcessed);
            }

            ChinchonOperations.GetMatchesByNumber(cardsToBeProcessed, _goalMatchesNumbersList);

            ChinchonOperations.GetMatchesByStraightFlush(cardsToBeProcessed, ref _goalChinchon,
                ref _goalMatchesStraightFlushesList);

            // This runs only after the match searches, so it cannot change how cards are grouped.
            // It can only change the numCarta values that the discard choice compares later.
            foreach (var card in cardsToBeProcessed)
            {
                if (card.valor == 5)
                {
                    card.numCarta = 7;
                }
            }

            CalculateHand(RevealedCard);
        }

        private void CalculateHand(Cartas_Esp RevealedCard = null)
        {
            var goalMatches = new List<List<Cartas_Esp>>(_goalMatchesNumbersList);
            goalMatches.AddRange(_goalMatchesStraightFlushesList);
            var orderedGoalMatches = new List<List<Cartas_Esp>>();
            var showedHands = new List<Cartas_Esp>();
            var hiddenHands = new List<Cartas_Esp>();
            int PossibilitiesNumberOfShowedHands = 0;

            // A straight flush longer than four cards is the first candidate, capped at seven
            // cards. An 8-card run therefore counts as 7.
            if (_goalChinchon.Count > 4)
            {
                var selectedList = _goalChinchon.ToList();
                if (_goalChinchon.Count > 7)
                {
                    selectedList = _goalChinchon.Take(7).ToList();
                }

                orderedGoalMatches.Add(selectedList.ToList());
                PossibilitiesNumberOfShowedHands = selectedList.Count;
                showedHands = selectedList.ToList();
            }

            // A single larger match replaces the current best, and equal sizes do not.
            foreach (List<Cartas_Esp> match in goalMatches)
            {
                if (PossibilitiesNumberOfShowedHands < match.Count)
                {
                    PossibilitiesNumberOfShowedHands = match.Count;
                    showedHands = match;
                }
            }

            // Combines disjoint pairs in which the first match has three or more cards. The
            // combined length must beat the best so far, and the winner shows the first match and
            // hides the second.
            for (var outerCounter = 0; outerCounter < goalMatches.Count; outerCounter++)
            {
                var firstMatch = goalMatches[outerCounter];
                if (firstMatch.Count < 3)
                {
                    continue;
                }

                for (var innerCounter = outerCounter + 1; innerCounter < goalMatches.Count; innerCounter++)
                {
                    var secondMatch = goalMatches[innerCounter];
                    if (firstMatch.Count < 2)
                    {
                        continue;
                    }

                    if (secondMatch.Where(card => firstMatch.Contains(card)).Any())
                    {
                        continue;
                    }

                    // When both matches exceed three cards, the second is cut to three; two 5-card
                    // runs therefore give 8 combined, not 10.
                    if (firstMatch.Count > 3 && secondMatch.Count > 3)
                    {
                        secondMatch = secondMatch.Take(3).ToList();
                    }

                    var combinedCandidateList = firstMatch.Concat(secondMatch).ToList();
                    orderedGoalMatches.Add(combinedCandidateList);
                    if (PossibilitiesNumberOfShowedHands < combinedCandidateList.Count)
                    {
                        PossibilitiesNumberOfShowedHands = combinedCandidateList.Count;
                        showedHands = firstMatch;
                        hiddenHands = secondMatch;
                    }
                }
            }

            _selectedHand = showedHands.Concat(hiddenHands).ToList();
            ChinchonOperations.SetPlayerMatchs(_playerNumber, showedHands, hiddenHands);

            var handSize = _selectedHand.Count;
            // Any hand card outside the chosen melds may be thrown, and so may an unmelded
            // revealed card.
            var possibleDropCards = _cardsCPU.Where(card => !_selectedHand.Contains(card)).ToList();

            if (RevealedCard != null && !_selectedHand.Contains(RevealedCard))
            {
                possibleDropCards.Add(RevealedCard);
            }


            // Decided afresh on each count, so a hand weighed with an untaken discard does not end
            // the turn. Ends with all seven cards melded, as the easy opponent does.
            _endGame = false;
            // The seven-card rule is the same as the easy opponent's. Six melded cards also end
            // the turn when they form two melds of at least three or one meld of six, and some
            // discard candidate has numCarta 5 or less. For example, melds of 3 and 3 with
            // leftover candidates 12 and 4 qualify because of the 4.
            if (handSize == 7 &&
                ((showedHands.Count >= 3 && hiddenHands.Count >= 3) || showedHands.Count > 6 ||
                 hiddenHands.Count > 6))
            {
                _endGame = true;
            }
            else if (handSize == 6 &&
                     ((showedHands.Count >= 3 && hiddenHands.Count >= 3) ||
                      showedHands.Count > 5 || hiddenHands.Count > 5) &&
                     (possibleDropCards.Any(card => card.numCarta <= 5)))
            {
                _endGame = true;
            }
            
            // Keeps the highest numCarta among the candidates, with the first winning ties. It is
            // null when the list is empty, and the loop is then skipped.
            _dropCard = possibleDropCards.FirstOrDefault();
            foreach(var card in possibleDropCards) {
                if (card.numCarta > _dropCard.numCarta)
                {
                    _dropCard = card;
                }
            }
        }

        /// <summary>
        /// Looks at the latest run and returns the first card that is neither melded nor the chosen
        /// discard, or null.
        /// </summary>
        public Cartas_Esp LA_CARTA_QUE_SE_APUNTA_LA_CPU()
        {
            var possibleDropCards = _cardsCPU.Where(card => !_selectedHand.Contains(card)
                                                            && !card.Equals(_dropCard));

            if (possibleDropCards is not null && possibleDropCards.ToList().Count > 0)
                return possibleDropCards.ToList().FirstOrDefault();
            else return null;
        }

        /// <summary>
        /// This seat number is the one SetPlayerMatchs records the melds under.
        /// </summary>
        public void SetPlayerNumber(int AsignedNumber)
        {
            _playerNumber = AsignedNumber;
        }
    }
}
