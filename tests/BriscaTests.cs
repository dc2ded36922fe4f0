// Brisca against the CPU and the Brisca tutorial, played on the host's scenes through typed
// commands, and the rules the game rests on: the trump swap, who wins a trick, the final points.
using System;
using System.Collections.Generic;
using System.Linq;
using ScriptableObjects;
using Scripts.Alvimex;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tests
{
    public class BriscaTests
    {
        /// <summary>The points of a won pile's cards (its first four children are the pile's pieces).</summary>
        static int PilePoints(GameObject pile) =>
            pile.transform.Cast<Transform>().Skip(4).Sum(c => c.GetComponent<Cartas_Esp>().puntos);

        static string RowText(string row, int cell) => GameObject.Find(row).transform.GetChild(cell).GetComponent<TMPro.TextMeshProUGUI>().text;

        /// <summary>A first start, with no saved settings from another test.</summary>
        static void Boot()
        {
            System.IO.File.Delete(Setup.ConfigFile);
            Setup.Boot();
        }

        /// <summary>Starts Brisca1J straight away (as the menu does) with a fixed shuffle and waits for the player's turn.</summary>
        public static Brisca1J StartBrisca(int seed)
        {
            Boot();
            var config = MatchConfiguration.GetInstance();
            config.GameId = GamesEnum.BRISCA;
            config.IALevel = IALevelEnum.EASY;
            config.NumCardsInDeck = 40;
            Random.InitState(seed);
            SceneManager.LoadScene("Brisca1J");
            Brisca1J game = null;
            Assert.True(Engine.RunUntil(() => (game = Object.FindObjectOfType<Brisca1J>()) != null && game.turno == Turno.JUG1, 30), "the player never got the turn");
            return game;
        }

        [Fact]
        public void AGameTypedAgainstTheNormalCpuEndsOnTheEndingPanelWithThePointsOfTheWonPiles()
        {
            Boot();
            Setup.Type("click Jugar");
            Setup.Type("click Brisca");
            Setup.Type("set NumeroCartas 1");
            Setup.Type("set NivelIA 1");
            // This shuffle deals the player the seven of golds, the trump suit (the muestra is the
            // jack of golds), and the CPU the two, so each swaps the trump card on the first trick.
            Random.InitState(621);
            Setup.Type("click JugarPartida");
            Brisca1J game = null;
            Assert.True(Engine.RunUntil(() => (game = Object.FindObjectOfType<Brisca1J>()) != null && game.turno == Turno.JUG1, 30), "the player never got the turn");
            Assert.True(game.IA_Lista);
            Assert.Equal((3, 3), (game.manoJ1_content.childCount, game.manoJ2_content.childCount));
            Assert.Equal("O11", game.muestra.name);

            bool playerSwapped = false, cpuSwapped = false;
            while (!game.EndingPanel.activeSelf)
            {
                var swap = game.comprobarMuestra(game.cartasJ1);
                if (swap != -1)
                {
                    var old = game.muestra;
                    var card = game.cartasJ1[swap];
                    Setup.Type("drag Mano_JUG1_" + card.name + " onto MuestraDropzone");
                    Engine.RunFor(1.6f);
                    Assert.Same(card, game.muestra);
                    Assert.NotNull(GameObject.Find("Mano_JUG1_" + old.name));
                    playerSwapped = true;
                }
                var muestra = game.muestra;
                Setup.Type("drag " + game.manoJ1_content.GetChild(0).name + " onto Mesa");
                Assert.NotEqual(Turno.JUG1, game.turno);
                Assert.True(Engine.RunUntil(() => game.turno == Turno.JUG1 || game.EndingPanel.activeSelf, 15), "the CPU never gave the turn back");
                cpuSwapped |= game.muestra != muestra;
            }
            Assert.True(playerSwapped && cpuSwapped);

            // Every card ended in a won pile, and the panel shows each pile's points.
            Assert.Equal(2 * 4 + 40, game.g_jug1.transform.childCount + game.g_jug2.transform.childCount);
            var puntos = new[] { PilePoints(game.g_jug1), PilePoints(game.g_jug2) };
            Assert.Equal(120, puntos.Sum());
            Assert.Equal((puntos[0].ToString(), puntos[1].ToString()), (RowText("FilaJ1", 1), RowText("FilaJ2", 1)));

            Setup.Type("click SalirFinal");
            Assert.NotNull(Object.FindObjectOfType<Logica_Menu_Principal>());
        }

        [Fact]
        public void OnlyTheSevenOrTheTwoOfTrumpsTakesTheTrumpCardEvenWithAnotherSevenInHand()
        {
            // The player holds E1, C7, O7 and the muestra is the three of golds.
            var game = StartBrisca(815);
            Assert.False(game.IA_Lista);
            Assert.Equal("O3", game.muestra.name);

            GameObject Card(string name) => game.mazoList.Single(c => c.name == name);
            var (muestra, drawn) = (game.muestra, game.num_carta_actual);
            foreach (var (trump, hand, index) in new[]
            {
                ("O12", new[] { "O2", "O7" }, 1),   // a high trump card: the seven
                ("O10", new[] { "O2" }, -1),        // not the two
                ("O7", new[] { "C2", "O2" }, 1),    // a low one: the two
                ("O6", new[] { "O7" }, -1),         // not the seven
                ("C12", new[] { "O7", "B7" }, -1),  // only a card of the trump suit
            })
            {
                game.muestra = Card(trump);
                Assert.Equal(index, game.comprobarMuestra(hand.Select(Card).ToList()));
            }
            game.muestra = muestra;
            game.num_carta_actual = 40;             // nothing left to take once the deck is out
            Assert.Equal(-1, game.comprobarMuestra(game.cartasJ1));
            game.num_carta_actual = drawn;

            Setup.Type("drag Mano_JUG1_O7 onto MuestraDropzone");
            Engine.RunFor(1.6f);
            Assert.Equal("O7", game.muestra.name);
            Assert.Equal(new[] { "Mano_JUG1_E1", "Mano_JUG1_C7", "Mano_JUG1_O3" }, game.manoJ1_content.Cast<Transform>().Select(c => c.name));
            Assert.Equal(new[] { "E1", "C7", "O3" }, game.cartasJ1.Select(c => c.name));

            // A card of another suit dropped on the trump card goes back to the hand.
            Setup.Type("drag Mano_JUG1_C7 onto MuestraDropzone");
            Engine.RunFor(1.6f);
            Assert.Equal("O7", game.muestra.name);
            Assert.Equal(3, game.manoJ1_content.childCount);

            // The easy CPU answers the card played from the hand.
            Setup.Type("drag Mano_JUG1_C7 onto Mesa");
            Assert.True(Engine.RunUntil(() => game.jugada[1] != null, 5));
            Assert.Equal("C7", game.jugada[0].name);
        }

        [Fact]
        public void TheTrickGoesToItsWinnerAndTheEndCountsTheWonPiles()
        {
            var game = StartBrisca(815);
            GameObject Card(string name) => game.mazoList.Single(c => c.name == name);
            int Trick(string lead, string reply)
            {
                game.jugada[0] = Card(lead);
                game.jugada[1] = Card(reply);
                game.caso.entero = 0;
                game.Bucle_Resolucion();
                return game.jugada[0].transform.parent == game.g_jug1.transform ? 1 : game.jugada[1].transform.parent == game.g_jug2.transform ? 2 : 0;
            }

            // Golds are trumps. The player leads first; each trick's winner leads the next.
            var tricks = new (string lead, string reply, int winner, string rule)[]
            {
                ("C3", "C12", 1, "same suit: the higher card of the leader"),
                ("C10", "C1", 2, "same suit: the higher card of the reply"),
                ("E12", "B1", 2, "two other suits: the leader, though the reply is higher"),
                ("E1", "O2", 1, "a trump beats the ace of the suit led"),
                ("O4", "B3", 1, "a trump led beats another suit"),
            };
            foreach (var (lead, reply, winner, rule) in tricks)
                Assert.True(winner == Trick(lead, reply), rule);

            // The end: the deck and hands are empty; the last trick decides nothing by itself.
            void End(string[] pile1, string[] pile2, string lead, string reply)
            {
                foreach (var pile in new[] { game.g_jug1, game.g_jug2 })
                    foreach (var card in pile.transform.Cast<Transform>().Skip(4).ToList()) card.SetParent(game.mazo_PH);
                foreach (var c in pile1) Card(c).transform.SetParent(game.g_jug1.transform);
                foreach (var c in pile2) Card(c).transform.SetParent(game.g_jug2.transform);
                game.num_carta_actual = 40;
                game.cartasJ1.Clear();
                game.cartasJ2.Clear();
                game.jugada[0] = Card(lead);
                game.jugada[1] = Card(reply);
                Brisca1J.Set_Turno(Turno.Resolucion);
                Assert.True(Engine.RunUntil(() => GameObject.Find("Frente") != null, 3));
            }
            string Message() => GameObject.Find("TextoFrente").GetComponent<TMPro.TextMeshProUGUI>().text;

            // 11 + 2 against 11 + 2, the last trick worth nothing: a draw, and no row marked.
            End(new[] { "O1", "C10" }, new[] { "B1", "E10" }, "E4", "B4");
            Assert.Equal("GameDraw".GetStringForUI(), Message());
            Assert.True(Engine.RunUntil(() => game.EndingPanel.activeSelf, 3));
            Assert.Equal(("13", "13"), (RowText("FilaJ1", 1), RowText("FilaJ2", 1)));
            Assert.NotEqual(Color.yellow, GameObject.Find("FilaJ1").transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().color);

            // The CPU takes the last trick with a trump and wins 10 + 10 to 4.
            End(new[] { "C12" }, new[] { "E3" }, "C2", "O3");
            Assert.Equal("WinsMatch".GetStringForUI() + " IA", Message());
            Assert.Equal(("4", "20"), (RowText("FilaJ1", 1), RowText("FilaJ2", 1)));
            Assert.Equal(Color.yellow, GameObject.Find("FilaJ2").transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().color);
        }
        [Fact]
        public void TheTutorialTypedThroughItsStepsEndsBackInTheMenu()
        {
            Boot();
            MatchConfiguration.GetInstance().NumCardsInDeck = 40;
            Setup.Type("click Tutoriales");
            Setup.Type("click TutorialBrisca");
            BriscaTutorial.BriscaTutorial tuto = null;
            Assert.True(Engine.RunUntil(() => (tuto = Object.FindObjectOfType<BriscaTutorial.BriscaTutorial>()) != null && GameObject.Find("BotonTutorial") != null, 5));
            void Next(string key)
            {
                Setup.Type("click BotonTutorial");
                Assert.True(Engine.RunUntil(() => tuto.TutorialPanel.activeSelf, 15), "no message after step " + tuto.CurrentCase);
                Assert.Equal(key.GetStringForUI(), tuto.TutorialText.text);
            }
            // The cards the lesson leaves playable (the others are darkened and ignore the pointer).
            string Playable(int number = 0) => tuto.manoJ1_content.Cast<Transform>()
                .First(c => c.GetComponent<UnityEngine.UI.Image>().raycastTarget && (number == 0 || c.GetComponent<Cartas_Esp>().numCarta == number)).name;

            Next("BriscaTutorial2");            // the coin: the player starts
            Next("BriscaTutorial3");            // the deal and the trump card
            Assert.Equal((3, 3), (tuto.cartasJ1.Count, tuto.cartasJ2.Count));
            Setup.Type("click BotonTutorial");
            Assert.True(Engine.RunUntil(() => tuto.turno == Turno.JUG1, 2));
            Setup.Type("drag " + Playable() + " onto Mesa");
            Assert.True(Engine.RunUntil(() => tuto.TutorialPanel.activeSelf, 10));
            Assert.Equal("BriscaTutorial4".GetStringForUI(), tuto.TutorialText.text);   // the opponent answered, the trick is won
            Assert.Equal(4 + 2, tuto.g_jug1.transform.childCount);
            Next("BriscaTutorial5");            // both draw, then the trump swap
            Assert.Equal((3, 3), (tuto.cartasJ1.Count, tuto.cartasJ2.Count));

            // The seven takes the high trump card, then the two takes the seven back.
            Setup.Type("click BotonTutorial");
            Assert.True(Engine.RunUntil(() => tuto.turno == Turno.JUG1, 2));
            var siete = Playable(7);
            Setup.Type("drag " + siete + " onto MuestraDropzone2");
            Engine.RunFor(1.6f);
            Assert.Equal(7, tuto.muestra.GetComponent<Cartas_Esp>().numCarta);
            Setup.Type("drag " + Playable(2) + " onto MuestraDropzone2");
            Engine.RunFor(1.6f);
            Assert.Equal(2, tuto.muestra.GetComponent<Cartas_Esp>().numCarta);
            Assert.NotNull(GameObject.Find(siete));
            Assert.Null(GameObject.Find("MuestraDropzone2"));

            Setup.Type("drag " + Playable() + " onto Mesa");
            Assert.True(Engine.RunUntil(() => tuto.TutorialPanel.activeSelf, 10));
            Assert.Equal("BriscaTutorial6".GetStringForUI(), tuto.TutorialText.text);   // the closing: how the points count
            Setup.Type("click BotonTutorial");
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Logica_Menu_Principal>() != null, 2));
        }
    }
}
