// The host's ChinchonTutorial scene: the Chinchón table, piles, hands, meld panels and end panel,
// plus the tutorial panel, wired to ChinchonFacadeTutorial as the inspector wires them.
using System.Collections.Generic;
using Alvimex;
using ChinchonTutorial;
using Controllers;
using Scripts.Alvimex;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterChinchonTutorialScene() =>
            UnityEngine.SceneManagement.SceneManager.Register("ChinchonTutorial", BuildChinchonTutorial);

        static void BuildChinchonTutorial()
        {
            Camera();
            Obj("Mesa", null, typeof(MeshRenderer), typeof(Grounds));
            var scripter = Obj("Scripter", null, typeof(ChinchonFacadeTutorial), typeof(Animations), typeof(Deck), typeof(GameController), typeof(SceneChanger));
            var facade = scripter.GetComponent<ChinchonFacadeTutorial>();
            var deck = scripter.GetComponent<Deck>();
            var animations = scripter.GetComponent<Animations>();

            // The table: draw and discard piles (clicked to draw), and where each hand's cards lie.
            facade.PhysicalsContainers = new List<GameObject> { TablePile("Mazo", -1), TablePile("Descartes", 1) };
            facade.NewDeck = deck;
            deck.PlayerPhysicalHandContainer = new List<GameObject> { Obj("ManoFisicaJugador1", null), Obj("ManoFisicaJugador2", null) };
            deck.PlayerPhysicalHandContainer[0].transform.position = new Vector3(0, 0, -3);
            deck.PlayerPhysicalHandContainer[1].transform.position = new Vector3(0, 0, 3);
            animations.DrawedCard = Hidden(Obj("CartaAnimada", null));
            Obj("Cara", animations.DrawedCard.transform, typeof(MeshRenderer));
            animations.DeckSpawnObject = Hidden(Obj("MazoBarajando", null));
            Obj("Cara", animations.DeckSpawnObject.transform, typeof(MeshRenderer));
            animations.Moneda = Hidden(Obj("Moneda", null, typeof(Animator)));

            var canvas = Obj("Canvas", null).transform;
            var principal = Obj("Principal", canvas, "MainPanel", typeof(Image)).transform;
            facade.MainPanel = principal;
            facade.PlayersBGs = new List<GameObject>();
            facade.PlayersLabels = new List<TMPro.TextMeshProUGUI>();
            deck.HandsUIContainers = new List<GameObject>();
            for (int i = 1; i <= 2; i++)
            {
                var bg = Obj("FondoJugador" + i, principal, typeof(Image));
                facade.PlayersBGs.Add(bg);
                facade.PlayersLabels.Add(Text("NombreJugador" + i, bg.transform));
                deck.HandsUIContainers.Add(Obj("ManoJugador" + i, bg.transform, typeof(Image), typeof(Dropzone), typeof(ShadowsContainer)));
            }
            facade.PlayerCloseToggle = Hidden(Obj("Cerrar", principal, typeof(Image))).AddComponent<Toggle>();
            facade.PlayerCloseToggle.isOn = true; // a UI toggle is made ticked in the editor
            var continueButton = Hidden(Button("ContinueBtn", principal, facade.ContinueToNextState).gameObject);
            Text("Texto", continueButton.transform);
            facade.ContinueButton = continueButton;

            // Meld panels: one per player with two meld containers each, then the two spots the
            // panels move down to after the selection.
            var calculation = Obj("CalculationPanels", principal).transform;
            facade.CalculationPanels = calculation;
            for (int i = 1; i <= 2; i++)
            {
                var panel = Hidden(Obj("PanelCalculo" + i, calculation, typeof(Image))).transform;
                for (int m = 1; m <= 2; m++)
                {
                    var scroll = Obj("Combinacion" + m + "Jugador" + i, panel, typeof(ScrollRect));
                    var viewport = Obj("HuecoCombinacion" + m + "Jugador" + i, scroll.transform, "ParentContainer", typeof(Image), typeof(Dropzone));
                    var content = Obj("CartasCombinacion" + m + "Jugador" + i, viewport.transform, "Container", typeof(ChildrenChange));
                    scroll.GetComponent<ScrollRect>().content = content.transform;
                    content.GetComponent<ChildrenChange>().OnChildrenCountChange.AddListener(_ => facade.AddRemoveCardToMatchContainer());
                }
            }
            Obj("PanelCalculo1Abajo", calculation).transform.position = new Vector3(-2, -3, 0);
            Obj("PanelCalculo2Abajo", calculation).transform.position = new Vector3(2, -3, 0);

            // The tutorial's message, open at the start; its button moves the lesson on.
            facade.TutorialPanel = Obj("TutorialPanel", canvas, typeof(Image));
            facade.TutorialText = Text("TutorialText", facade.TutorialPanel.transform);
            facade.TutorialText.SetLocalizedText("StartTheGame");
            facade.TutorialButton = Button("TutorialButton", facade.TutorialPanel.transform, facade.Clicked);

            // End panel: round title, score table (a header row, then one row a player: name,
            // round points, total) and the way back to the menu.
            facade.EndPanel = Hidden(Obj("EndPanel", canvas, typeof(Image)));
            Text("Titulo", Obj("Ronda", facade.EndPanel.transform).transform);
            var scores = Obj("Puntuaciones", facade.EndPanel.transform).transform;
            Obj("Cabecera", scores);
            for (int i = 1; i <= 2; i++)
            {
                var row = Hidden(Obj("FilaJugador" + i, scores)).transform;
                Text("Nombre" + i, row);
                Text("PuntosRonda" + i, row);
                Text("PuntosTotal" + i, row);
            }
            Button("VolverMenu", facade.EndPanel.transform, scripter.GetComponent<SceneChanger>().BackToMainMenu);

            facade.ScreenBlocker = Hidden(Obj("BloqueoPantalla", canvas, typeof(Image)));
            animations.CenterScreenMessage = Hidden(Obj("MensajeCentral", canvas));
            Text("Mensaje", animations.CenterScreenMessage.transform);
        }

        /// <summary>A pile on the table, tagged Deck with a collider to click.</summary>
        static GameObject TablePile(string name, float x)
        {
            var pile = Obj(name, null, "Deck", typeof(BoxCollider));
            pile.transform.position = new Vector3(x, 0, 0);
            return pile;
        }
    }
}
