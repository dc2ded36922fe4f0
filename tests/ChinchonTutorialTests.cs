// Tests of the Chinchón tutorial (job 7): the lesson played from the menu through its steps to
// the end panel, and its fixed deck.
using System.Linq;
using ChinchonTutorial;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ChinchonTutorialTests
    {
        static ChinchonFacadeTutorial Scene()
        {
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ChinchonFacadeTutorial>() != null, 5), "the tutorial did not open");
            return Object.FindObjectOfType<ChinchonFacadeTutorial>();
        }

        /// <summary>Waits for the lesson's message in the given state, then clicks its button.</summary>
        static void Next(ChinchonFacadeTutorial tutorial, string key, string state)
        {
            var text = key.GetStringForUI();
            Assert.True(Engine.RunUntil(() => tutorial.TutorialPanel.activeSelf && tutorial.TutorialText.text == text && tutorial.CurrentStateEnum == state, 12), "no message " + key + " in " + state);
            Setup.Type("click TutorialButton");
        }

        /// <summary>Boots with the lesson's 40-card deck at the first round, whatever another test left.</summary>
        static void Boot()
        {
            System.IO.File.Delete(Setup.ConfigFile);
            var config = ScriptableObjects.MatchConfiguration.GetInstance();
            (config.NumCardsInDeck, config.CurrentRound) = (40, 1);
            Setup.Boot();
        }

        static string[] Cards(GameObject container) =>
            Enumerable.Range(0, container.transform.childCount).Select(i => container.transform.GetChild(i).name).ToArray();

        /// <summary>Plays the lesson until the first draw, with the random state seeded as given.</summary>
        static ChinchonFacadeTutorial DealFromTheStart(int seed)
        {
            Boot();
            ScriptableObjects.MatchConfiguration.GetInstance().GameId = Scripts.Alvimex.GamesEnum.CHINCHON;
            Random.InitState(seed);
            SceneManager.LoadScene("ChinchonTutorial");
            var tutorial = Scene();
            Next(tutorial, "StartTheGame", "START_GAME");
            Next(tutorial, "ChinchonTutorial2", "START_GAME");
            Assert.True(Engine.RunUntil(() => tutorial.CurrentStateEnum == "PLAYER_DRAW", 12), "the cards were not dealt");
            return tutorial;
        }

        [Fact]
        public void FixedDeckDealsTheSameHandsEveryTime()
        {
            foreach (var seed in new[] { 1, 2 })
            {
                var tutorial = DealFromTheStart(seed);
                Assert.Equal(new[] { "Mano_JUG1O11", "Mano_JUG1O12", "Mano_JUG1C3", "Mano_JUG1C11", "Mano_JUG1C12", "Mano_JUG1E11", "Mano_JUG1E12" }, Cards(tutorial.NewDeck.HandsUIContainers[0]));
                Assert.Equal(new[] { "Mano_JUG2O4", "Mano_JUG2O5", "Mano_JUG2O6", "Mano_JUG2O7", "Mano_JUG2B7", "Mano_JUG2B11", "Mano_JUG2B12" }, Cards(tutorial.NewDeck.HandsUIContainers[1]));
                Assert.Equal(new[] { "C7" }, Cards(tutorial.PhysicalsContainers[1]));
                Assert.Equal("C5", tutorial.PhysicalsContainers[0].transform.GetChild(0).name);
                Assert.Equal(40 - 15, tutorial.PhysicalsContainers[0].transform.childCount);
            }
        }

        /// <summary>
        /// From the menu through every step to the end panel, drawing from either pile: the drawn
        /// card decides which card may go and which loose card is counted at the end.
        /// </summary>
        [Theory]
        [InlineData("Mazo", "C5", "C3", "5")]
        [InlineData("Descarte", "C7", "C7", "3")]
        public void TutorialRunsThroughItsStepsToTheEndPanel(string pile, string drawn, string discarded, string points)
        {
            Boot();
            Setup.Type("click Tutoriales");
            Setup.Type("click TutorialChinchon");
            var tutorial = Scene();
            var hand = tutorial.NewDeck.HandsUIContainers[0];
            Next(tutorial, "StartTheGame", "START_GAME");
            Next(tutorial, "ChinchonTutorial2", "START_GAME");

            // A pile clicked before the draw step is ignored.
            Assert.True(Engine.RunUntil(() => tutorial.CurrentStateEnum == "PLAYER_DRAW", 12));
            Setup.Type("click " + pile);
            Setup.Type("wait 1");
            Assert.Equal(7, hand.transform.childCount);
            Next(tutorial, "ChinchonTutorial3", "PLAYER_DRAW");
            Setup.Type("click " + pile);
            Next(tutorial, "ChinchonTutorial4", "PLAYER_DISCARD");
            Assert.Contains("Mano_JUG1" + drawn, Cards(hand));

            // The close toggle is shown ticked and locked: this discard closes the round.
            Setup.Type("click Cerrar");
            Assert.True(tutorial.IsPlayerClosing());
            Next(tutorial, "ChinchonTutorial5", "PLAYER_DISCARD");
            Setup.Type("drag Mano_JUG1" + discarded + " onto Descarte");
            Next(tutorial, "ChinchonTutorial6", "CLOSE_GAME");
            Assert.Equal(discarded, tutorial.PhysicalsContainers[1].transform.GetChild(tutorial.PhysicalsContainers[1].transform.childCount - 1).name);

            // Continue opens only once both melds are laid and the loose card is under 6.
            Assert.True(Engine.RunUntil(() => tutorial.CurrentStateEnum == "SELECT_HAND", 2));
            var continueButton = tutorial.ContinueButton.GetComponent<Button>();
            foreach (var card in new[] { "O11", "C11", "E11" }) Setup.Type("drag Mano_JUG1" + card + " onto Jugada1");
            Assert.False(continueButton.interactable);
            foreach (var card in new[] { "O12", "C12", "E12" }) Setup.Type("drag Mano_JUG1" + card + " onto Jugada2");
            Assert.True(continueButton.interactable);
            Setup.Type("click ContinueBtn");

            // The calculation lays the CPU's 11 and 12 off onto the player's sets.
            Next(tutorial, "ChinchonTutorial7", "CALCULATION");
            Assert.True(Engine.RunUntil(() => tutorial.ContinueButton.activeSelf, 8), "the calculation did not end");
            Assert.Equal(new[] { "Mano_JUG1O11", "Mano_JUG1C11", "Mano_JUG1E11", "Mano_JUG2B11" }, Cards(GameObject.Find("Jugada1")));
            Setup.Type("click ContinueBtn");

            Assert.True(Engine.RunUntil(() => tutorial.EndPanel.activeSelf, 2), "no end panel");
            Assert.Equal("END_GAME", tutorial.CurrentStateEnum);
            Assert.Equal(6, tutorial.CurrentCase);
            Assert.Equal(points, GameObject.Find("Ronda1").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("7", GameObject.Find("Ronda2").GetComponent<TMPro.TextMeshProUGUI>().text);
        }
    }
}
