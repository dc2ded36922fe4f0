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
        static readonly SpaCardsMocks Mocks = new SpaCardsMocks();
        static ChinchonTests() { var w = new System.IO.StreamWriter("/tmp/chtest.log") { AutoFlush = true }; System.Console.SetOut(w); }

        static List<Cartas_Esp> Cards(string names) =>
            names.Split(' ').Select(n => typeof(SpaCardsMocks).GetFields().Select(f => (Cartas_Esp)f.GetValue(Mocks)).First(c => c.nombre == n)).ToList();

        static string Names(IEnumerable<Cartas_Esp> cards) => string.Join(" ", cards.Select(c => c.nombre));

        static string Names(Transform container) => Names(ChinchonOperations.TransformChildrenToCardsList(container));

        static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

        static string Text(string name) => Find<TextMeshProUGUI>(name).text;

        static void Config(IALevelEnum level, int cards)
        {
            var config = MatchConfiguration.GetInstance();
            config.IALevel = level;
            config.NumCardsInDeck = cards;
            config.CurrentRound = 1;
            config.CurrentScores = new List<int> { 0, 0, 0, 0, 0 };
        }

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

            // The deck is stacked once the coin says who starts: the deal alternates from that player.
            var coin = game.GetComponent<Animations>().Moneda.GetComponent<Animator>();
            Assert.True(Engine.RunUntil(() => coin.CurrentState != null, 12));
            int first = coin.CurrentState == "MonedaC" ? 0 : 1;
            var player = "O1 O2 O3 O4 C5 E5 B5".Split(' ');
            var cpu = "C1 E2 B3 C7 E10 B12 C11".Split(' ');
            var stacked = Enumerable.Range(0, 14).Select(i => (i + first) % 2 == 0 ? player[i / 2] : cpu[i / 2]).Append("E12").ToList();
            foreach (var name in Enumerable.Reverse(stacked)) mazo.Find(name).SetAsFirstSibling();

            WaitFor(game, ChinchonStatesEnum.PLAYER_DRAW, 25);
            var hand = GameObject.Find("ManoJugador1").transform;
            Assert.Equal("O1 O2 O3 O4 C5 E5 B5", string.Join(" ", player.Where(n => GameObject.Find("Mano_JUG1" + n))));
            Assert.Equal(7, GameObject.Find("ManoJugador2").transform.childCount);

            // First turn: the deck runs out on this draw (its other cards were played onto the
            // discard pile), so the discard pile is shuffled back into it.
            var drawn = mazo.GetChild(0).name;
            while (mazo.childCount > 1) mazo.GetChild(1).SetParent(descarte);
            var discarded = descarte.childCount;
            Setup.Type("click Mazo");
            WaitFor(game, ChinchonStatesEnum.PLAYER_DISCARD, 6);
            Assert.Equal((discarded, 0), (mazo.childCount, descarte.childCount));
            Assert.True(GameObject.Find("Cerrar"), "a hand of seven melded cards may close");
            Setup.Type($"drag Mano_JUG1{drawn} onto Mano_JUG1O3");
            Assert.Equal(2, GameObject.Find("Mano_JUG1" + drawn).transform.GetSiblingIndex());
            Setup.Type($"drag Mano_JUG1{drawn} onto Mesa");
            WaitFor(game, ChinchonStatesEnum.CPU, 3);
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
            Assert.Contains("ContinueBtn [button, off]", Setup.Screen());
            Setup.Type("drag Mano_JUG1B5 onto Jugada2");
            Assert.Equal("O1 O2 O3 O4", Names(GameObject.Find("Jugada1").transform));
            Setup.Type("click ContinueBtn");

            // Calculation lays off the CPU's cards onto the melds, then Continue counts down.
            WaitFor(game, ChinchonStatesEnum.CALCULATION, 2);
            Assert.True(Engine.RunUntil(() => Setup.Screen().Contains("Continuar ("), 15));
            var cpuPoints = ChinchonOperations.TransformChildrenToCardsList(GameObject.Find("ManoJugador2").transform).Sum(c => c.numCarta);
            Setup.Type("click ContinueBtn");
            WaitFor(game, ChinchonStatesEnum.END_GAME, 2);
            Assert.Equal(("-10", "-10"), (Text("Ronda1"), Text("Total1")));
            Assert.Equal((cpuPoints.ToString(), cpuPoints.ToString()), (Text("Ronda2"), Text("Total2")));

            Setup.Type("click SiguienteRonda");
            game = Object.FindObjectOfType<ChinchonFacade>();
            Assert.Equal(ChinchonStatesEnum.START_GAME, game.GetCurrentEnumState());
            Assert.Equal(2, MatchConfiguration.GetInstance().CurrentRound);
            Assert.Equal(new[] { -10, cpuPoints }, MatchConfiguration.GetInstance().CurrentScores.Take(2));
        }
    }
}
