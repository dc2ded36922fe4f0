/*
 * Finds melds in a list of Cartas_Esp: sets of cards with equal numCarta, runs within one palo,
 * and the longest run of five or more, kept as GoalChinchon. Each public check builds fresh
 * candidate lists with GetMatchesByNumber and GetMatchesByStraightFlush, then compares them
 * against the hand or combines them. CalculateHand pairs disjoint candidates to pick droppable
 * cards. SaveMatchesForPlayer picks the best one or two melds and stores them per player in the
 * static dictionaries. ReSetOperations must run first, because SetPlayerMatchs writes into the
 * dictionaries it creates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Interfaces;
using ScriptableObjects;

namespace Chinchon
{
    
    public static class ChinchonOperations
    {
        public static Transform MainPanel;

        public static IGame Game;

        /// <summary>
        /// Melds stored per player, keyed by player number. PlayersMatchs1 holds the first saved
        /// meld and PlayersMatchs2 the second; each is an empty list when the player has none.
        /// </summary>
        public static IDictionary<int, IList<Cartas_Esp>> PlayersMatchs1 ;
        public static IDictionary<int, IList<Cartas_Esp>> PlayersMatchs2;

        #region Public Functions

        /// <summary>
        /// Stores the shared references and recreates both dictionaries, with an empty list for
        /// each player. Player numbers must be distinct, since Dictionary.Add throws on a repeated
        /// key.
        /// </summary>
        public static void ReSetOperations(Transform _mainPanel, IGame _game, IList<int> _playersToInitialize)
        {
            MainPanel = _mainPanel;
            Game = _game;

            PlayersMatchs1 = new Dictionary<int, IList<Cartas_Esp>>();
            PlayersMatchs2 = new Dictionary<int, IList<Cartas_Esp>>();

            foreach (var player in _playersToInitialize)
            {
                PlayersMatchs1.Add(player, new List<Cartas_Esp>());
                PlayersMatchs2.Add(player, new List<Cartas_Esp>());
            }
        }

        public static void SetPlayerMatchs(int PlayerNumber, IList<Cartas_Esp> Matches1, IList<Cartas_Esp> Matches2)
        {
            // Both slots are cleared first, so a meld shorter than three cards never survives from
            // an earlier call. The indexer also adds players that were not passed to
            // ReSetOperations.
            PlayersMatchs1[PlayerNumber] = new List<Cartas_Esp>();
            PlayersMatchs2[PlayerNumber] = new List<Cartas_Esp>();

            if (Matches1.Count >= 3 && Matches2.Count >= 3)
            {
                PlayersMatchs1[PlayerNumber] = Matches1;
                PlayersMatchs2[PlayerNumber] = Matches2;
            }
            else if (Matches1.Count >= 3)
            {
                PlayersMatchs1[PlayerNumber] = Matches1;
            }
            else if (Matches2.Count >= 3)
            {
                // When only the second meld qualifies, it goes into the first slot and the second
                // stays empty. For example, Matches1 of two cards and Matches2 of three give slot
                // 1 = Matches2 and slot 2 = empty.
                PlayersMatchs1[PlayerNumber] = Matches2;
            }
        }

        /// <summary>
        /// Returns an empty list unless CalculateHand finds a combined meld of six or seven cards
        /// from disjoint candidates of three or more.
        /// </summary>
        public static IList<Cartas_Esp> GetDroppableCards(IList<Cartas_Esp> _cardsInHand)
        {
            var GoalChinchon = new List<Cartas_Esp>();
            var MatchesByNumber = new List<List<Cartas_Esp>>();
            var MatchesByStraightFlush = new List<List<Cartas_Esp>>();
            var NumberOfCardsInDeck = MatchConfiguration.GetInstance().NumCardsInDeck;


            GetMatchesByNumber(_cardsInHand, MatchesByNumber);
            GetMatchesByStraightFlush(_cardsInHand, ref GoalChinchon, ref MatchesByStraightFlush);

            return CalculateHand(_cardsInHand, GoalChinchon, MatchesByNumber, MatchesByStraightFlush, NumberOfCardsInDeck);
        }
        
        
        public static bool IsHandFullMatched(IList<Cartas_Esp> _cardsInHand)
        {
            if (_cardsInHand.Count < 3)
                return false;
            
            var GoalChinchon = new List<Cartas_Esp>();
            var MatchesByNumber = new List<List<Cartas_Esp>>();
            var MatchesByStraightFlush = new List<List<Cartas_Esp>>();

            GetMatchesByNumber(_cardsInHand, MatchesByNumber);
            GetMatchesByStraightFlush(_cardsInHand, ref GoalChinchon, ref MatchesByStraightFlush);

            var AllMatches = new List<List<Cartas_Esp>>();
            AllMatches.Add(GoalChinchon);
            AllMatches.AddRange(MatchesByNumber);
            AllMatches.AddRange(MatchesByStraightFlush);

            // A hand counts as fully matched only when one candidate covers every card. Two
            // separate melds that together cover the hand do not count.
            foreach (var match in AllMatches)
            {
                if (match.Count == _cardsInHand.Count)
                    return true;
            }
            return false;
        }

        public static bool IsHandFullMatched(Transform ChildrenCards)
        {
            var CardsList = TransformChildrenToCardsList(ChildrenCards);
            return IsHandFullMatched(CardsList);
        }
        #endregion Public Functions

        #region Main Functions

        public static IList<Cartas_Esp> TransformChildrenToCardsList(Transform ChildrenCards)
        {
            var CardsList = new List<Cartas_Esp>();
            for (var i = 0; i < ChildrenCards.childCount; i++)
            {
                CardsList.Add(ChildrenCards.GetChild(i).GetComponent<Cartas_Esp>());
            }
            return CardsList;
        }

        public static void GetMatchesByNumber(IList<Cartas_Esp> CardsList, List<List<Cartas_Esp>> _goalMatchesNumbersList)
        {
            // Cards are grouped by numCarta in the order the sorted list first meets each number.
            // Each pass takes every card equal to the first remaining one and removes them all, so
            // there is one pass per distinct number.
            var CardsRemainingDeck = Cartas_Esp.SortListBySuitAsc(CardsList);
            
            while (CardsRemainingDeck.Count > 0)
            {
                var NextNumbersMatchesList = CardsRemainingDeck.Where(card => card.numCarta == CardsRemainingDeck[0].numCarta).ToList();
                CardsRemainingDeck = CardsRemainingDeck.Where(Card => !NextNumbersMatchesList.Contains(Card)).ToList();

                // A number held by a single card yields nothing. Two or more cards go to the
                // recursive search.
                if (NextNumbersMatchesList.Count >1)
                {
                    RecursiveSearchOfCombinationsByNumber(Cartas_Esp.SortListBySuitAsc(NextNumbersMatchesList),  new List<Cartas_Esp>(), ref _goalMatchesNumbersList);
                }
            }
        }

        /// <summary>
        /// Adds every subset of two or more cards to _goalMatchesNumbersList, formed from
        /// MatchesList plus cards of ChildMatchesList. Repeats are caught by comparing sorted
        /// sequences. Example with equal-numbered cards A, B and C: the results are ABC, AB, BC and
        /// AC; ABC is reached three times but added once.
        /// </summary>
        public static void RecursiveSearchOfCombinationsByNumber(IList<Cartas_Esp> ChildMatchesList, IList<Cartas_Esp> MatchesList, ref List<List<Cartas_Esp>> _goalMatchesNumbersList)
        {
            //El caso base es que contenga mas o exactamente 1 carta en ListNumerics/MatchesList
            if (ChildMatchesList.Count < 1)
                return;

            var NewMatchesList = new List<Cartas_Esp>(MatchesList);
            NewMatchesList.Add(ChildMatchesList[0]);

            //Si las hay, agregamos a la lista de chinchones
            if ((NewMatchesList.Count > 1) && _goalMatchesNumbersList.Where(List =>  List.SequenceEqual(Cartas_Esp.SortListBySuitAsc(NewMatchesList))).Any() == false)
            {
                _goalMatchesNumbersList.Add(Cartas_Esp.SortListBySuitAsc(NewMatchesList).ToList());
            }
            if (ChildMatchesList.Count > 1 && _goalMatchesNumbersList.Where(List =>  List.SequenceEqual(Cartas_Esp.SortListBySuitAsc(ChildMatchesList))).Any() == false)
            {
                _goalMatchesNumbersList.Add(Cartas_Esp.SortListBySuitAsc(ChildMatchesList).ToList());
            }
            // Each remaining card is tried as the new first card with the others after it. This is
            // what lets a pair such as A and C appear without B.
            var RemainingMatchCards = new List<Cartas_Esp>(ChildMatchesList.Skip(1));
            foreach (var Node in RemainingMatchCards)
            {
                //Si contiene la priemra, filtramos para que no vuelva a contenerla
                var ChildMatchesList2 = new List<Cartas_Esp>();
                ChildMatchesList2.Add(Node);
                ChildMatchesList2.AddRange(RemainingMatchCards.Where(Card => !Card.Equals(Node)));

                //Ahora llamamos recursivamente a la siguiente Card del ChildList con la lista actual
                RecursiveSearchOfCombinationsByNumber(ChildMatchesList2, NewMatchesList, ref _goalMatchesNumbersList);
            }
        }

        // logica local, veo si es un chinchon, y si no lo es busco igual los flus por las dudas
        public static void GetMatchesByStraightFlush(IList<Cartas_Esp> CardsList, ref List<Cartas_Esp> _goalChinchon, ref List<List<Cartas_Esp>> _goalMatchesStraightFlushesList)
        {
            // Walks the sorted cards once and builds runs of the same palo, where each numCarta is
            // one above the last; 7 and 10 also count as adjacent in either direction. Each
            // finished run of two or more is cut into windows. A run of five or more that is
            // longer than any earlier one replaces _goalChinchon.
            var OrderedCardsList = Cartas_Esp.SortListBySuitAsc(CardsList);

            var Deck = new List<Cartas_Esp>(OrderedCardsList);
            var MatchesByFlus = new List<Cartas_Esp>();
            do
            {
                // The list must be non-empty, because Deck[0] is read before Deck.Count is
                // checked.
                MatchesByFlus.Add(Deck[0]);
                Deck = Deck.Skip(1).ToList();
                var LastMatchCard = MatchesByFlus[MatchesByFlus.Count - 1];
                var nextSeq = Deck.Find(card => (card.palo == LastMatchCard.palo) && (card.numCarta == LastMatchCard.numCarta + 1 || (card.numCarta == 7 && LastMatchCard.numCarta == 10) || (card.numCarta == 10 && LastMatchCard.numCarta == 7)));

                // With no following card left, the run ends here. A single card is discarded, and
                // a new run starts from the next card in Deck.
                if (nextSeq == null)
                {
                    if (MatchesByFlus.Count > 1)
                    {
                        RecursiveSearchOfCombinationsByStraightFlush(MatchesByFlus, _goalMatchesStraightFlushesList);

                        if ((MatchesByFlus.Count > 4) && MatchesByFlus.Count > _goalChinchon.Count)
                        {
                            _goalChinchon = new List<Cartas_Esp>(MatchesByFlus);
                        }
                    }
                    MatchesByFlus = new List<Cartas_Esp>();
                }
            }
            while (Deck.Count > 0);
        }

        /// <summary>
        /// Adds every contiguous window of 2, 3 and 4 cards. i moves the window start; once the
        /// window would pass the end, i resets to 0 and j grows. A five-card run gives four pairs,
        /// three triples and two quads. Windows of five or more are never added, so longer runs
        /// show up only through _goalChinchon.
        /// </summary>
        public static void RecursiveSearchOfCombinationsByStraightFlush(List<Cartas_Esp> NextMatchesList, List<List<Cartas_Esp>> _goalMatchesStraightFlushesList)
        {
            for (int j = 2, i=0; j <= 4; i++)
            {
                var combination = NextMatchesList.Skip(i).Take(j).ToList();
                _goalMatchesStraightFlushesList.Add(combination);

                if (i + 1 > NextMatchesList.Count - j)
                {
                    i = -1;
                    j++;
                }
            }
        }

        /// <summary>
        /// Joins each pair of candidate melds that share no card and are both at least three long.
        /// When both are longer than three, only the first three cards of the second are kept, so a
        /// 4+4 pair counts as 7. A GoalChinchon run of more than five is added on its own.
        /// </summary>
        static IList<Cartas_Esp> CalculateHand(IList<Cartas_Esp> _cardsInHand, List<Cartas_Esp> _goalChinchon, List<List<Cartas_Esp>> _goalMatchesNumbersList, List<List<Cartas_Esp>> _goalMatchesStraightFlushesList, int _numberOfCardsInDeck)
        {
            var ListOfAllMatches = new List<List<Cartas_Esp>>(_goalMatchesNumbersList);
            ListOfAllMatches.AddRange(_goalMatchesStraightFlushesList);

            var CalculatedMatches = new List<List<Cartas_Esp>>();
            if (_goalChinchon.Count > 5)
            {
                CalculatedMatches.Add(_goalChinchon.ToList());
            }
            for (int i = 0; i < ListOfAllMatches.Count; i++)
            {
                for (int j  = i +1; j < ListOfAllMatches.Count; j++)
                {
                    // Melds that overlap in any card cannot both be laid down, so the pair is
                    // skipped.
                    if (ListOfAllMatches[j].Where(card => ListOfAllMatches[i].Contains(card) == true).Any())
                        continue;

                    List<Cartas_Esp> CombinedMatch = new List<Cartas_Esp>();
                    if (ListOfAllMatches[i].Count >= 3 && ListOfAllMatches[j].Count >=3 )
                    {
                        if (ListOfAllMatches[i].Count > 3 && ListOfAllMatches[j].Count > 3)
                        {
                            CombinedMatch = ListOfAllMatches[i].Concat(ListOfAllMatches[j].Take(3)).ToList();
                        }
                        else
                        {
                            CombinedMatch = ListOfAllMatches[i].Concat(ListOfAllMatches[j]).ToList();
                        }

                        CalculatedMatches.Add(CombinedMatch);
                    }
                }
            }

            // Results are appended without removing repeats, so a card can appear once for each
            // qualifying combined meld.
            var CardsDownDeck = new List<Cartas_Esp>();
            if (CalculatedMatches.Count > 0)
            {
                foreach (var list in CalculatedMatches)
                { 
                    var remainingCards = _cardsInHand.Where(card => !list.Contains(card)).ToList();
                    if (list.Count == 7)
                    {
                        CardsDownDeck.AddRange(remainingCards);
                    }
                    else if (list.Count == 6)
                    {
                        // With a six-card meld, leftovers of numCarta 5 or less are dropped when
                        // there are at least two of them. With exactly one small card and some
                        // bigger ones, the bigger ones are dropped instead. Example: leftovers 3
                        // and 8 add only 8, and a single leftover adds nothing.
                        var BiggerCards = remainingCards.Where(card => card.numCarta > 5).ToList();
                        var SmallCards = remainingCards.Where(card => card.numCarta <= 5).ToList();
                        // pongo las chicas antes que las grandes porque en caso de que hayan 2 cartas chicas, por ejemplo del mismo palo y en escalera llegaria a las 4 en el order descendente primero
                        if (SmallCards.Count >1)
                        {
                            CardsDownDeck.AddRange(SmallCards);
                        }
                        else if (SmallCards.Count > 0 && BiggerCards.Count > 0)
                        {
                            CardsDownDeck.AddRange(BiggerCards);
                        }
                    }
                }   
            }

            return CardsDownDeck;
        }

        /// <summary>
        /// Candidates are built from this list alone and must cover all of it. A run of three or
        /// four matches a window, and a run of five or more matches GoalChinchon.
        /// </summary>
        public static bool IsValidMatch(IList<Cartas_Esp> CardsList)
        {
            if (CardsList.Count < 3)
                return false;

            var GoalChinchon = new List<Cartas_Esp>();
            var GoalMatchesNumbersList = new List<List<Cartas_Esp>>();
            var GoalMatchesStraightFlushesList = new List<List<Cartas_Esp>>();

            GetMatchesByNumber(CardsList, GoalMatchesNumbersList);
            GetMatchesByStraightFlush(CardsList, ref GoalChinchon, ref GoalMatchesStraightFlushesList);

            // True when one set by number or one run, of any length, covers the whole list.
            if (GoalChinchon.Count == CardsList.Count || GoalMatchesNumbersList.Any(match => match.Count == CardsList.Count)
                || GoalMatchesStraightFlushesList.Any(match => match.Count == CardsList.Count))
            {
                return true;

            }
            return false;
        }

        // logica local, para darte el chinchon
        public static bool GotAChinchon(IList<Cartas_Esp> CardsList)
        {
            // A list qualifies only when it has seven cards and the longest run found covers all
            // seven. A set of equal numbers never counts here.
            if (CardsList.Count != 7)
                return false;

            var GoalChinchon = new List<Cartas_Esp>();
            var GoalMatchesNumbersList = new List<List<Cartas_Esp>>();
            var GoalMatchesStraightFlushesList = new List<List<Cartas_Esp>>();

            GetMatchesByNumber(CardsList, GoalMatchesNumbersList);
            GetMatchesByStraightFlush(CardsList, ref GoalChinchon, ref GoalMatchesStraightFlushesList);

            if (GoalChinchon.Count == CardsList.Count)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Match1 starts as the longest single candidate, seeded by a GoalChinchon run of five or
        /// more. Each disjoint pair of melds of three or more that is longer than the best length
        /// so far replaces Match1 and sets Match2. Example: a four-card set gives Length 4, then a
        /// disjoint three-card run raises it to 7 and both are stored.
        /// </summary>
        public static void SaveMatchesForPlayer(IList<Cartas_Esp> PlayerHandCards, int PlayerNumber)
        {
            var OrderedCardsList = Cartas_Esp.SortListBySuitAsc(PlayerHandCards);

            var GoalChinchonByFlus = new List<Cartas_Esp>();
            List<List<Cartas_Esp>> MatchesByNumber = new List<List<Cartas_Esp>>();
            List<List<Cartas_Esp>> MatchesByFlus = new List<List<Cartas_Esp>>();

            GetMatchesByNumber(OrderedCardsList, MatchesByNumber);
            GetMatchesByStraightFlush(OrderedCardsList, ref GoalChinchonByFlus, ref MatchesByFlus);

            var AllMatches = new List<List<Cartas_Esp>>(MatchesByNumber);
            AllMatches.AddRange(MatchesByFlus);

            var CalculatedMatches = new List<List<Cartas_Esp>>();
            var Match1 = new List<Cartas_Esp>();
            var Match2 = new List<Cartas_Esp>();

            int Length = 0;
            if (GoalChinchonByFlus.Count > 4)
            {
                //In case it's the best match
                CalculatedMatches.Add(GoalChinchonByFlus.ToList());
                Length = GoalChinchonByFlus.Count;
                Match1 = GoalChinchonByFlus.ToList();
            }
            foreach (var match in AllMatches)
            {
                // The strict comparison keeps the earliest candidate when lengths are equal, so a
                // GoalChinchon run wins ties.
                if (Length < match.Count)
                {
                    Length = match.Count;
                    Match1 = match;
                }
            }

            for (int i = 0; i < AllMatches.Count; i++)
            {
                var firstMatch = AllMatches[i];

                if (firstMatch.Count < 3) continue;

                for (int j = i + 1; j < AllMatches.Count; j++)
                {
                    var secondMatch = AllMatches[j];
                    if (secondMatch.Count >= 3)
                    {
                        if (secondMatch.Where(card => firstMatch.Contains(card) == true).Any()) continue;

                        if (firstMatch.Count > 3 && secondMatch.Count > 3)
                        {
                            secondMatch = secondMatch.Take(3).ToList();
                        }
                        var CombinedMatch = firstMatch.Concat(secondMatch).ToList();

                        CalculatedMatches.Add(CombinedMatch);

                        //chequeo cual de las 2 combinaciones elejidas tiene ms cards para poder distinguir en el caso de flus
                        if (Length < CombinedMatch.Count)
                        {
                            Length = CombinedMatch.Count;
                            Match1 = firstMatch;
                            Match2 = secondMatch;
                        }
                    }
                }
            }
            // Match1 may still be a two-card candidate here. SetPlayerMatchs drops any meld under
            // three cards, so such a player ends up with both slots empty.
            SetPlayerMatchs(PlayerNumber, Match1, Match2);
        }

        #endregion MainFunctions
    }
}
