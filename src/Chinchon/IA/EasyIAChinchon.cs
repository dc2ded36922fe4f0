/*
 * Chooses moves for a computer opponent from the hand list given to SetHand, which every run
 * reads, so it must be set before any query. Each public query reruns FillMatchesLists, which
 * gathers meld candidates by number and by straight flush, then CalculateHand. CalculateHand picks
 * the best melds, records them under the assigned seat through SetPlayerMatchs, may raise the end
 * flag, and picks the discard. DrawFromMainDeck compares that result with and without the top
 * discard card, and LA_CARTA_QUE_SE_APUNTA_LA_CPU reads the selection left by the latest run.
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
    public class EasyIAChinchon : IChinchonIA
    {
        int _numberOfCardsInDeck = ScriptableObjects.MatchConfiguration.GetInstance().NumCardsInDeck;
        bool _endGame = false;
        /// <summary>
        /// Holds the cards covered by the melds chosen in the latest CalculateHand run. It starts
        /// empty.
        /// </summary>
        IList<Cartas_Esp> _selectedHand = new List<Cartas_Esp>();
        private int _playerNumber;
        private IList<Cartas_Esp> _cardsCPU;
        private List<Cartas_Esp> _goalChinchon;
        private List<List<Cartas_Esp>> _goalMatchesNumbersList;
        private List<List<Cartas_Esp>> _goalMatchesStraightFlushesList;
        private Cartas_Esp _dropCard;

        public bool IsCPUEnded()
        {
            return _endGame;
        }

        public void SetHand(IList<Cartas_Esp> Cards)
        {
            _cardsCPU = Cards;
        }

        /// <summary>
        /// Returns false, meaning take the discard, only when the top discard card makes the melded
        /// set larger. With 3 cards melded without it and 4 with it, the result is false; with 4
        /// and 4 it is true. The second run leaves _selectedHand, _dropCard and the recorded
        /// matches as computed with that card included.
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

            // The revealed card joins the working list, and the list is sorted again so the match
            // searches see the card among its suit.
            if (RevealedCard != null)
            {
                cardsToBeProcessed.Add(RevealedCard);
                cardsToBeProcessed = Cartas_Esp.SortListBySuitAsc(cardsToBeProcessed);
            }

            ChinchonOperations.GetMatchesByNumber(cardsToBeProcessed, _goalMatchesNumbersList);

            ChinchonOperations.GetMatchesByStraightFlush(cardsToBeProcessed, ref _goalChinchon,
                ref _goalMatchesStraightFlushesList);

            // This runs after both match searches, so their grouping sees the original numCarta.
            // Only later steps, such as the numCarta comparison that picks the discard, can be
            // affected by it.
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
            int numberOfShowedHands = 0;

            // A straight flush of more than four cards starts as the shown meld, cut to its first
            // seven cards. For example, a 9-card run gives 7 shown cards.
            if (_goalChinchon.Count > 4)
            {
                var selectedList = _goalChinchon.ToList();
                if (_goalChinchon.Count > 7)
                {
                    selectedList = _goalChinchon.Take(7).ToList();
                }

                orderedGoalMatches.Add(selectedList.ToList());
                numberOfShowedHands = selectedList.Count;
                showedHands = selectedList.ToList();
            }

            // A single match replaces the current best only if it is strictly larger, so ties keep
            // the earlier one. In this case hiddenHands stays empty.
            foreach (List<Cartas_Esp> match in goalMatches)
            {
                if (numberOfShowedHands < match.Count)
                {
                    numberOfShowedHands = match.Count;
                    showedHands = match;
                }
            }

            // Pairs each match of at least three cards with every later match that shares no card
            // with it. A pair wins only if its total beats the best so far; the first match is
            // then shown and the second hidden.
            for(var outerCounter=0;outerCounter<goalMatches.Count;outerCounter++)
            {
                var firstMatch = goalMatches[outerCounter];
                if (firstMatch.Count < 3)
                {
                    continue;
                }

                for (var innerCounter = outerCounter+1; innerCounter<goalMatches.Count; innerCounter++)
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

                    // When both matches have more than three cards, the second is cut to three.
                    // Two 4-card matches therefore combine to 7, not 8.
                    if (firstMatch.Count > 3 && secondMatch.Count > 3)
                    {
                        secondMatch = secondMatch.Take(3).ToList();
                    }

                    var combinedCandidateList = firstMatch.Concat(secondMatch).ToList();
                    orderedGoalMatches.Add(combinedCandidateList);
                    if (numberOfShowedHands < combinedCandidateList.Count)
                    {
                        numberOfShowedHands = combinedCandidateList.Count;
                        showedHands = firstMatch;
                        hiddenHands = secondMatch;
                    }
                }
            }

            _selectedHand = showedHands.Concat(hiddenHands).ToList();
            ChinchonOperations.SetPlayerMatchs(_playerNumber, showedHands, hiddenHands);

            var handSize = _selectedHand.Count;
            // Discard candidates are the hand cards outside the chosen melds, plus the revealed
            // card when it is not melded.
            var possibleDropCards = _cardsCPU.Where(card => !_selectedHand.Contains(card)).ToList();

            if (RevealedCard != null && !_selectedHand.Contains(RevealedCard))
            {
                possibleDropCards.Add(RevealedCard);
            }

            

            // The CPU can end only with seven melded cards: either two melds of at least three
            // cards each, or a single meld of seven.
            if (handSize == 7 &&
                ((showedHands.Count >= 3 && hiddenHands.Count >= 3) || showedHands.Count > 6 || hiddenHands.Count > 6))
            {
                _endGame = true;
            }

            // Picks the candidate with the highest numCarta and keeps the earliest on ties;
            // candidates 3, 10 and 7 give 10. With no candidates, _dropCard is null and the loop
            // does not run.
            _dropCard = possibleDropCards.FirstOrDefault();

            foreach(var card in possibleDropCards) {
                if (card.numCarta > _dropCard.numCarta)
                {
                    _dropCard = card;
                }
            }
        }

        /// <summary>
        /// Returns the first hand card that is neither melded nor the chosen discard in the latest
        /// run, or null when there is none.
        /// </summary>
        public Cartas_Esp LA_CARTA_QUE_SE_APUNTA_LA_CPU()
        {
            var possibleDropCards = _cardsCPU.Where(card => !_selectedHand.Contains(card)
                                                            && !card.Equals(_dropCard));

            if (possibleDropCards is not null && possibleDropCards.ToList().Count >0 ) return possibleDropCards.ToList().FirstOrDefault();
            else return null;
        }

        /// <summary>
        /// This seat is the key passed to SetPlayerMatchs; it is 0 until set.
        /// </summary>
        public void SetPlayerNumber(int AsignedNumber)
        {
            _playerNumber = AsignedNumber;
        }
    }
}
