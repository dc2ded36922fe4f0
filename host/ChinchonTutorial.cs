// The host's ChinchonTutorial scene: the Chinchón table (host/Chinchon.cs) plus the tutorial
// panel, wired to ChinchonFacadeTutorial as the inspector wires them.
using ChinchonTutorial;
using Controllers;
using Scripts.Utils;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterChinchonTutorialScene() =>
            UnityEngine.SceneManagement.SceneManager.Register("ChinchonTutorial", BuildChinchonTutorial);

        static void BuildChinchonTutorial()
        {
            var scripter = Obj("Scripter", null, typeof(ChinchonFacadeTutorial), typeof(GameController));
            var facade = scripter.GetComponent<ChinchonFacadeTutorial>();
            var table = BuildChinchonTable(scripter, facade, facade.ContinueToNextState, facade.AddRemoveCardToMatchContainer, false);
            Wire(facade, table);
            // A UI toggle is made ticked in the editor; the lesson's discard state keeps it so.
            table.PlayerCloseToggle.SetIsOnWithoutNotify(true);
            var canvas = table.EndPanel.transform.parent;

            // The tutorial's message, open at the start; its button moves the lesson on.
            facade.TutorialPanel = Obj("TutorialPanel", canvas, typeof(Image));
            facade.TutorialText = Text("TutorialText", facade.TutorialPanel.transform);
            facade.TutorialText.SetLocalizedText("StartTheGame");
            facade.TutorialButton = Button("TutorialButton", facade.TutorialPanel.transform, facade.Clicked);
        }
    }
}
