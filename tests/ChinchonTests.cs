// Chinchón against the CPU: a round played in the host's Chinchon1J scene, then the rules it rests on.
using System.Collections.Generic;
using System.Linq;
using Chinchon;
using Chinchon.IA;
using Scripts.Alvimex;
using ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ChinchonTests
    {
        /// <summary>
        /// One shared mock set, so every name below resolves to the same card objects in all tests.
        /// </summary>
        static readonly SpaCardsMocks Mocks = new SpaCardsMocks();

        /// <summary>
        /// Each name is found by scanning every public field of the mock set for the first card
        /// whose nombre matches. An unknown name, including the empty string that Split gives for
        /// "", makes First throw, which is why Deal guards against "".
        /// </summary>
        static List<Cartas_Esp> Cards(string names) =>
            names.Split(' ').Select(n => typeof(SpaCardsMocks).GetFields().Select(f => (Cartas_Esp)f.GetValue(Mocks)).First(c => c.nombre == n)).ToList();

        static string Names(IEnumerable<Cartas_Esp> cards) => string.Join(" ", cards.Select(c => c.nombre));

        /// <summary>
        /// Reads a container's child objects back as cards, so it can check what the UI actually
        /// holds.
        /// </summary>
        static string Names(Transform container) => Names(ChinchonOperations.TransformChildrenToCardsList(container));

        static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

        static string Text(string name) => Find<TextMeshProUGUI>(name).text;

        /// <summary>
        /// Sets round 1 and five zero scores, so a table always starts as a first round whatever an
        /// earlier test left in the shared configuration.
        /// </summary>
        static void Config(IALevelEnum level, int cards)
        {
            var config = MatchConfiguration.GetInstance();
            config.GameId = GamesEnum.CHINCHON; // as the menu sets it
            config.IALevel = level;
            config.NumCardsInDeck = cards;
            config.CurrentRound = 1;
            config.CurrentScores = new List<int> { 0, 0, 0, 0, 0 };
        }

        /// <summary>
        /// Waits up to two seconds for the scene's facade to report START_GAME, then looks the
        /// facade up again to return it.
        /// </summary>
        static ChinchonFacade LoadTable(IALevelEnum level = IALevelEnum.EASY, int cards = 40)
        {
            Setup.Boot();
            Config(level, cards);
            SceneManager.LoadScene("Chinchon1J");
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ChinchonFacade>()?.CurrentStateEnum == "START_GAME", 2));
            return Object.FindObjectOfType<ChinchonFacade>();
        }

        /// <summary>Runs until the game is in the state, and a few frames more for it to take input.</summary>
        static void WaitFor(ChinchonFacade game, ChinchonStatesEnum state, float seconds = 20)
        {
            Assert.True(Engine.RunUntil(() => game.GetCurrentEnumState() == state, seconds), "still in " + game.CurrentStateEnum + ", not " + state);
            Engine.RunFor(0.1f);
        }

        [Theory]
        [InlineData(IALevelEnum.EASY, 40)]
        [InlineData(IALevelEnum.NORMAL, 48)]
        public void PlaysARoundAgainstTheCpuToTheEndPanelAndStartsTheNext(IALevelEnum level, int cards)
        {
            var game = LoadTable(level, cards);
            var mazo = GameObject.Find("Mazo").transform;
            var descarte = GameObject.Find("Descarte").transform;
            Assert.Equal(cards, mazo.childCount);
            Assert.Equal(cards, mazo.Cast<Transform>().Select(c => c.name).Distinct().Count());
            // Only the 48-card deck holds eights and nines, checked through O8 and B9.
            Assert.Equal(cards == 48, mazo.Find("O8") != null && mazo.Find("B9") != null);

            // The deck is stacked once the coin says who starts: the deal alternates from that player.
            var coin = game.GetComponent<Animations>().Moneda.GetComponent<Animator>();
            // The coin's animator settles on a state once the toss is over. MonedaC means the
            // player (0) starts, and any other state means the CPU does.
            Assert.True(Engine.RunUntil(() => coin.CurrentState != null, 12));
            int first = coin.CurrentState == "MonedaC" ? 0 : 1;
            var player = "O1 O2 O3 O4 C5 E5 B5".Split(' ');
            var cpu = "C1 E2 B3 C7 E10 B12 C11".Split(' ');
            // Dealing alternates from the first player. With first = 0 the order runs O1, C1, O2,
            // E2, and so on. With first = 1 it starts at C1. E12 comes right after the fourteen
            // dealt cards. Moving the names in reverse to the front leaves stacked[0] as the
            // deck's first child.
            var stacked = Enumerable.Range(0, 14).Select(i => (i + first) % 2 == 0 ? player[i / 2] : cpu[i / 2]).Append("E12").ToList();
            foreach (var name in Enumerable.Reverse(stacked)) mazo.Find(name).SetAsFirstSibling();

            WaitFor(game, ChinchonStatesEnum.PLAYER_DRAW, 25);
            var hand = GameObject.Find("ManoJugador1").transform;
            // Hand card objects are named Mano_JUG1 followed by the card name with no separator,
            // so this keeps only the player's cards found in the hand, in stacked order.
            Assert.Equal("O1 O2 O3 O4 C5 E5 B5", string.Join(" ", player.Where(n => GameObject.Find("Mano_JUG1" + n))));
            Assert.Equal(7, GameObject.Find("ManoJugador2").transform.childCount);

            // First turn: the deck runs out on this draw (its other cards were played onto the
            // discard pile), so the discard pile is shuffled back into it.
            var drawn = mazo.GetChild(0).name;
            while (mazo.childCount > 1) mazo.GetChild(1).SetParent(descarte);
            // The reshuffle must move exactly this many cards back: afterwards the deck holds them
            // all and the discard pile is empty.
            var discarded = descarte.childCount;
            Setup.Type("click Mazo");
            WaitFor(game, ChinchonStatesEnum.PLAYER_DISCARD, 6);
            Assert.Equal((discarded, 0), (mazo.childCount, descarte.childCount));
            // The seven stacked cards meld fully (the O1–O4 run and the C5 E5 B5 set), so the
            // close toggle is shown.
            Assert.True(GameObject.Find("Cerrar"), "a hand of seven melded cards may close");
            Setup.Type($"drag Mano_JUG1{drawn} onto Mano_JUG1O3");
            // Dropping a hand card onto another moves it to that card's place. O3 sat at index 2
            // after O1 and O2, so the drawn card now has index 2.
            Assert.Equal(2, GameObject.Find("Mano_JUG1" + drawn).transform.GetSiblingIndex());
            Setup.Type($"drag Mano_JUG1{drawn} onto Mesa");
            WaitFor(game, ChinchonStatesEnum.CPU, 3);
            // The discard pile was emptied by the reshuffle, so the card thrown is its first
            // child.
            Assert.Equal(drawn, descarte.GetChild(0).name);
            WaitFor(game, ChinchonStatesEnum.PLAYER_DRAW, 10);

            // Second turn: take the CPU's discard, close with the toggle and throw that card.
            var taken = descarte.GetChild(descarte.childCount - 1).name;
            Setup.Type("click Descarte");
            WaitFor(game, ChinchonStatesEnum.PLAYER_DISCARD, 3);
            Setup.Type("click Cerrar");
            Setup.Type($"drag Mano_JUG1{taken} onto Mesa");
            WaitFor(game, ChinchonStatesEnum.SELECT_HAND, 6);

            foreach (var name in "O1 O2 O3 O4".Split(' ')) Setup.Type($"drag Mano_JUG1{name} onto Jugada1");
            foreach (var name in "C5 E5".Split(' ')) Setup.Type($"drag Mano_JUG1{name} onto Jugada2");
            // O1–O4 are laid, but C5 and E5 alone are no meld, so Continue stays off until B5
            // completes the set.
            Assert.Contains("ContinueBtn [button, off]", Setup.Screen());
            Setup.Type("drag Mano_JUG1B5 onto Jugada2");
            Assert.Equal("O1 O2 O3 O4", Names(GameObject.Find("Jugada1").transform));
            Setup.Type("click ContinueBtn");

            // Calculation lays off the CPU's cards onto the melds, then Continue counts down.
            WaitFor(game, ChinchonStatesEnum.CALCULATION, 2);
            // The label shows the localized Continue followed by " (" only while its countdown
            // runs, which marks the end of the lay-off.
            Assert.True(Engine.RunUntil(() => Setup.Screen().Contains(Scripts.Utils.UnityLocalizationExtension.GetStringForUI("Continue") + " ("), 15));
            // The CPU's score is the sum of the numbers of the cards left in its hand after
            // lay-off. The player, closing with all seven cards melded, scores -10.
            var cpuPoints = ChinchonOperations.TransformChildrenToCardsList(GameObject.Find("ManoJugador2").transform).Sum(c => c.numCarta);
            Setup.Type("click ContinueBtn");
            WaitFor(game, ChinchonStatesEnum.END_GAME, 2);
            Assert.Equal(("-10", "-10"), (Text("Ronda1"), Text("Total1")));
            Assert.Equal((cpuPoints.ToString(), cpuPoints.ToString()), (Text("Ronda2"), Text("Total2")));

            Setup.Type("click SiguienteRonda");
            // The next round loads a fresh facade, so it is looked up again. The round count and
            // scores carry over in the shared configuration.
            game = Object.FindObjectOfType<ChinchonFacade>();
            Assert.Equal(ChinchonStatesEnum.START_GAME, game.GetCurrentEnumState());
            Assert.Equal(2, MatchConfiguration.GetInstance().CurrentRound);
            Assert.Equal(new[] { -10, cpuPoints }, MatchConfiguration.GetInstance().CurrentScores.Take(2));
        }

        [Theory]
        [InlineData("O5 C5 E5", true, false)]
        [InlineData("O5 C5 E5 B5", true, false)]
        [InlineData("O5 C5 E6", false, false)]
        [InlineData("C1 C2 C3", true, false)]
        [InlineData("C6 C7 C10 C11", true, false)]
        [InlineData("C1 C2 O3", false, false)]
        [InlineData("C1 C3 C4", false, false)]
        [InlineData("O1 O2", false, false)]
        [InlineData("B1 B2 B3 B4 B5 B6 B7", true, true)]
        [InlineData("B4 B5 B6 B7 B10 B11 B12", true, true)]
        [InlineData("B1 B2 B3 B4 B5 B6 C7", false, false)]
        [InlineData("B1 B2 B3 B4 B5 B6", true, false)]
        public void MeldsAreSetsByNumberOrRunsOfOneSuitWith7And10Adjacent(string cards, bool fullMatched, bool chinchon)
        {
            // Each case checks all three operations on the same cards. A valid meld and a fully
            // matched hand agree on every row. The seven-card single-suit runs, with 7 and 10
            // adjacent as in B4–B12, are the only chinchón rows, while six in a run are fully
            // matched without being one.
            Assert.Equal(fullMatched, ChinchonOperations.IsHandFullMatched(Cards(cards)));
            Assert.Equal(chinchon, ChinchonOperations.GotAChinchon(Cards(cards)));
            Assert.Equal(fullMatched, ChinchonOperations.IsValidMatch(Cards(cards)));
        }

        [Theory]
        [InlineData("O1 O2 O3 O4 C5 E5 B5 C12", "C12")]
        [InlineData("O1 O2 O3 C5 E5 B5 C2 E12", "E12")]
        [InlineData("O1 O2 O3 C5 E5 B5 C2 E4", "C2 E4")]
        [InlineData("O1 O2 O3 C5 E5 B5 C12 E11", "")]
        [InlineData("O1 O2 O3 C5 E5 C7 C12 E11", "")]
        public void GetDroppableCardsLetsCloseWithSevenMeldedOrSixAndACardUnder6(string hand, string droppable)
        {
            // Worked cases: with seven cards melded, the eighth (C12) may go. With six melded and
            // C2 and E12 loose, only E12 may go, leaving C2 under 6. With C2 and E4 loose, either
            // may go. With C12 and E11 loose, or only three cards melded, nothing may go. Repeats
            // are dropped before comparing.
            Assert.Equal(droppable, Names(ChinchonOperations.GetDroppableCards(Cards(hand)).Distinct()));
        }

        [Theory]
        [InlineData("O1 O2 O3 O4 C5 E5 B5", "C5 E5 B5", "O1 O2 O3 O4")]
        [InlineData("O1 O2 O3 C7 E10 B12 C11", "O1 O2 O3", "")]
        [InlineData("O1 O2 C7 E10 B12 C11 O12", "", "")]
        public void SaveMatchesForPlayerKeepsTheLargestTwoMelds(string hand, string matchs1, string matchs2)
        {
            // Clears the saved melds before saving, so the result doesn't depend on an earlier
            // case. Saved melds are indexed by player, here 1.
            ChinchonOperations.ReSetOperations(null, null, new List<int> { 0, 1 });
            ChinchonOperations.SaveMatchesForPlayer(Cards(hand), 1);
            Assert.Equal((matchs1, matchs2), (Names(ChinchonOperations.PlayersMatchs1[1]), Names(ChinchonOperations.PlayersMatchs2[1])));
        }

        /// <summary>
        /// Builds a CPU as player 1 with the given hand, after clearing the shared meld state that
        /// the CPUs read.
        /// </summary>
        static IChinchonIA Cpu(IALevelEnum level, string hand)
        {
            ChinchonOperations.ReSetOperations(null, null, new List<int> { 0, 1 });
            IChinchonIA ia = level == IALevelEnum.EASY ? new EasyIAChinchon() : new NormalIAChinchon();
            ia.SetPlayerNumber(1);
            ia.SetHand(Cards(hand));
            return ia;
        }

        [Theory]
        [InlineData(IALevelEnum.EASY, "C3", false)]
        [InlineData(IALevelEnum.EASY, "E12", true)]
        [InlineData(IALevelEnum.NORMAL, "C3", false)]
        [InlineData(IALevelEnum.NORMAL, "E1", true)]
        public void CpuTakesTheDiscardOnlyWhenItGrowsItsMelds(IALevelEnum level, string top, bool fromDeck)
        {
            // DrawFromMainDeck returns true when the CPU draws from the deck instead of taking the
            // offered top discard. C3 completes the run C1 C2 C3, so both levels take it, while
            // E12 and E1 are left.
            Assert.Equal(fromDeck, Cpu(level, "C1 C2 B3 C7 E10 B12 C11").DrawFromMainDeck(Cards(top)[0]));
        }

        [Theory]
        [InlineData(IALevelEnum.EASY, "O1 O2 O3 O4 C5 E5 B5 C12", "C12", true)]
        [InlineData(IALevelEnum.EASY, "O1 O2 O3 C5 E5 B5 C12 E4", "C12", false)]
        [InlineData(IALevelEnum.NORMAL, "O1 O2 O3 C5 E5 B5 C12 E4", "C12", true)]
        [InlineData(IALevelEnum.NORMAL, "O1 O2 O3 C5 E5 B5 C12 E11", "C12", false)]
        [InlineData(IALevelEnum.NORMAL, "O1 O2 C7 E10 B12 C11 O12 B4", "C11", false)]
        public void CpuDiscardsItsHighestUnmeldedCardAndClosesWhenItMay(IALevelEnum level, string hand, string discard, bool closes)
        {
            var ia = Cpu(level, hand);
            // With seven melded, the easy CPU drops C12 and closes. With C12 and E4 loose, both
            // levels drop C12, but only the normal one closes on the E4 left under 6. With E11
            // left, it may not close.
            Assert.Equal(discard, ia.CardToBeDiscarded().nombre);
            Assert.Equal(closes, ia.IsCPUEnded());
        }

        [Fact]
        public void NormalCpuClosesOnTheCardItDrewNotOnTheDiscardItLeft()
        {
            var ia = Cpu(IALevelEnum.NORMAL, "O1 O2 O3 C5 E5 B5 C12");
            // Offered E1, which would leave a loose card under 6, the normal CPU still draws from
            // the deck. The hand is then set to hold E11 as the drawn card, so after dropping C12
            // the loose card is 11 and it doesn't close.
            Assert.True(ia.DrawFromMainDeck(Cards("E1")[0]));
            ia.SetHand(Cards("O1 O2 O3 C5 E5 B5 C12 E11"));
            Assert.Equal("C12", ia.CardToBeDiscarded().nombre);
            Assert.False(ia.IsCPUEnded());
        }

        /// <summary>Puts hand cards of the player into a container, as the deck deals them.</summary>
        static void Deal(Transform container, string cards, int player = 0)
        {
            // An empty list of names deals nothing, since Cards("") would throw.
            foreach (var card in cards == "" ? new List<Cartas_Esp>() : Cards(cards))
            {
                var ui = Object.Instantiate(Resources.Load<GameObject>("Modelos/Carta_Mano_Esp"), container);
                // Each instance copies a mock card's number and suit, with the card images' folder
                // and the owning player.
                ui.GetComponent<Cartas_Esp>().CopyFromCard(card, ui, "Barajas/", player);
            }
        }

        /// <summary>The table just started, with the given hands, after the closer closed.</summary>
        static ChinchonFacade Closed(int closer, string hand, string cpuHand)
        {
            var game = LoadTable();
            Deal(game.NewDeck.HandsUIContainers[0].transform, hand);
            Deal(game.NewDeck.HandsUIContainers[1].transform, cpuHand, 1);
            // _closingPlayer is set after CLOSE_GAME is entered and before SELECT_HAND, so
            // SELECT_HAND starts with the closer given here.
            game.ChangeStateAndOnEnter(ChinchonStatesEnum.CLOSE_GAME);
            game._closingPlayer = closer;
            game.ChangeStateAndOnEnter(ChinchonStatesEnum.SELECT_HAND);
            return game;
        }

        [Theory]
        [InlineData(0, "", "O1 O2 O3 O4", "C5 E5 B5", true)]
        [InlineData(0, "C4", "O1 O2 O3", "C5 E5 B5", true)]
        [InlineData(0, "C7", "O1 O2 O3", "C5 E5 B5", false)]
        [InlineData(0, "C2", "O1 O2 O3 O4 O5 O6", "", true)]
        [InlineData(0, "", "O1 O2 O3 O4 O5 O6 O7", "", true)]
        [InlineData(0, "C2 C4", "O1 O2 O3", "C5 E5", false)]
        [InlineData(1, "C2 C4 C12 E1", "O1 O2 O3", "", true)]
        [InlineData(1, "C2 C4 C12 E1 O1", "O2 O3", "", false)]
        public void ContinueOpensOnceTheMeldsLaidMayClose(int closer, string hand, string meld1, string meld2, bool opens)
        {
            // The CPU's hand B1 B2 is the same in every case. When the player closed, the cards
            // left in hand after laying melds must be none or one under 6: C4 opens, C7 or two
            // loose cards don't. When the CPU closed, four loose cards still open, but a two-card
            // meld doesn't.
            Closed(closer, hand, "B1 B2");
            Deal(Find<Transform>("Jugada1"), meld1);
            Deal(Find<Transform>("Jugada2"), meld2);
            // A short run gives the UI a frame to update the button after the cards are laid.
            Engine.RunFor(0.05f);
            Assert.Equal(opens, Find<Button>("ContinueBtn").interactable);
        }

        [Theory]
        [InlineData(0, "", "O1 O2 O3 O4|C5 E5 B5", "C12 E7", "0 0", "-10 19", "-10 19", -1)]
        [InlineData(0, "C3", "O1 O2 O3|E7 E10 E11", "C12 E1", "0 0", "3 13", "3 13", -1)]
        [InlineData(0, "", "O1 O2 O3 O4 O5 O6 O7|", "B1", "30 10", "0 1", "30 11", 0)]
        [InlineData(1, "C12", "B1 B2 B3|O10 O11 O12", "E2", "90 20", "12 2", "102 22", 1)]
        public void EndPanelScoresTheRoundAndEndsTheMatchOnAChinchonOr100(int closer, string hand, string melds, string cpuHand, string before, string round, string totals, int winner)
        {
            var game = Closed(closer, hand, cpuHand);
            // The starting scores are padded to the five entries the configuration holds.
            MatchConfiguration.GetInstance().CurrentScores = before.Split(' ').Select(int.Parse).Concat(new[] { 0, 0, 0 }).ToList();
            var meld = melds.Split('|');
            // The melds are laid straight into the closer's calculation panel, inside its m-th
            // meld slot.
            for (int m = 0; m < 2; m++) Deal(game.CalculationPanels.GetChild(closer).GetChild(m).GetChild(0).GetChild(0), meld[m], closer);
            game.ChangeStateAndOnEnter(ChinchonStatesEnum.CALCULATION);
            // Both states are entered directly, so the end panel shows without the Continue
            // countdown.
            game.ChangeStateAndOnEnter(ChinchonStatesEnum.END_GAME);

            Assert.Equal((round, totals), (Text("Ronda1") + " " + Text("Ronda2"), Text("Total1") + " " + Text("Total2")));
            // The next-round button is shown only while no one has won the match.
            Assert.Equal(winner < 0, GameObject.Find("SiguienteRonda") != null);
            if (winner >= 0) Assert.Equal(Color.yellow, Find<TextMeshProUGUI>("Total" + (winner + 1)).color);

            // Back to the menu, the round and the scores start again.
            Setup.Type("click VolverMenu");
            Assert.NotNull(Object.FindObjectOfType<Logica_Menu_Principal>());
            // Leaving to the menu resets the round to 1 and all scores to zero.
            Assert.Equal((1, 0), (MatchConfiguration.GetInstance().CurrentRound, MatchConfiguration.GetInstance().CurrentScores.Sum()));
        }
    }
}
