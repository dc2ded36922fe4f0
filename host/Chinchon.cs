// The host's Chinchon1J scene: the Chinchón table (piles, hands, meld panels, close toggle, end
// panel) with ChinchonFacade started by GameController, wired as the inspector wires it.
using System.Collections.Generic;
using Alvimex;
using Chinchon;
using Controllers;
using Scripts.Alvimex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterChinchonScenes() => SceneManager.Register("Chinchon1J", BuildChinchon1J);

        static void BuildChinchon1J()
        {
            var scripter = Obj("Scripter", null, typeof(ChinchonFacade), typeof(GameController));
            var facade = scripter.GetComponent<ChinchonFacade>();
            Wire(facade, BuildChinchonTable(scripter, facade, facade.ContinueToNextState, facade.AddRemoveCardToMatchContainer, true));
        }

        /// <summary>The inspector fields ChinchonFacade and ChinchonFacadeTutorial share, by name.</summary>
        static void Wire(dynamic facade, ChinchonTable table)
        {
            facade.NewDeck = table.Deck;
            facade.ScreenBlocker = table.ScreenBlocker;
            facade.PlayerCloseToggle = table.PlayerCloseToggle;
            facade.MainPanel = table.MainPanel;
            facade.CalculationPanels = table.CalculationPanels;
            facade.ContinueButton = table.ContinueButton;
            facade.EndPanel = table.EndPanel;
            facade.PhysicalsContainers = table.PhysicalsContainers;
            facade.PlayersBGs = table.PlayersBGs;
            facade.PlayersLabels = table.PlayersLabels;
        }

        /// <summary>The table's parts a Chinchón facade is handed in the inspector.</summary>
        public class ChinchonTable
        {
            public Deck Deck;
            public GameObject ScreenBlocker, ContinueButton, EndPanel;
            public Toggle PlayerCloseToggle;
            public Transform MainPanel, CalculationPanels;
            public List<GameObject> PhysicalsContainers, PlayersBGs;
            public List<TextMeshProUGUI> PlayersLabels;
        }

        /// <summary>
        /// Builds the Chinchón table both Chinchón scenes share around the Scripter (which holds the
        /// facade): Animations and Deck on it, the piles tagged Deck, the hands, the meld panels under
        /// CalculationPanels, Principal with ContinueBtn, the close toggle, the end panel with its
        /// SceneChanger buttons (next round in the game only), and the table with Grounds.
        /// </summary>
        public static ChinchonTable BuildChinchonTable(GameObject scripter, Interfaces.IGame game, UnityAction continueToNextState, UnityAction addRemoveCardToMatchContainer, bool nextRoundButton)
        {
            Camera();
            Obj("Mesa", null, typeof(MeshRenderer), typeof(Grounds));
            var table = new ChinchonTable();

            // The piles on the table are clicked to draw; the physical hands receive the drawn cards.
            var mazo = Obj("Mazo", null, "Deck", typeof(BoxCollider));
            mazo.transform.position = new Vector3(-1, 0, 0);
            var descarte = Obj("Descarte", null, "Deck", typeof(BoxCollider));
            descarte.transform.position = new Vector3(1, 0, 0);
            table.PhysicalsContainers = new List<GameObject> { mazo, descarte };
            var manoFisica1 = Obj("ManoFisica1", null);
            manoFisica1.transform.position = new Vector3(0, 0, -3);
            var manoFisica2 = Obj("ManoFisica2", null);
            manoFisica2.transform.position = new Vector3(0, 0, 3);

            var animations = scripter.AddComponent<Animations>();
            animations.Moneda = Hidden(Obj("Moneda", null, typeof(Animator)));
            animations.DeckSpawnObject = Hidden(Obj("MazoBarajando", null));
            Obj("Reverso", animations.DeckSpawnObject.transform, typeof(MeshRenderer));
            animations.DrawedCard = Hidden(Obj("CartaAnimada", null));
            Obj("Reverso", animations.DrawedCard.transform, typeof(MeshRenderer));

            var canvas = Obj("Canvas", null).transform;
            var principal = Obj("Principal", canvas, "MainPanel");
            table.MainPanel = principal.transform;
            table.PlayersBGs = new List<GameObject>();
            table.PlayersLabels = new List<TextMeshProUGUI>();
            // Each player's hand lies on its background (ShadowsContainer looks for MainPanel from
            // its grandparent up).
            for (int i = 1; i <= 2; i++)
            {
                var fondo = Obj("FondoJugador" + i, principal.transform, typeof(Image));
                table.PlayersBGs.Add(fondo);
                table.PlayersLabels.Add(Text("NombreJugador" + i, fondo.transform));
            }
            var mano1 = Obj("ManoJugador1", table.PlayersBGs[0].transform, "Container", typeof(ShadowsContainer), typeof(Dropzone));
            var mano2 = Obj("ManoJugador2", table.PlayersBGs[1].transform);
            table.Deck = scripter.AddComponent<Deck>();
            table.Deck.PlayerPhysicalHandContainer = new List<GameObject> { manoFisica1, manoFisica2 };
            table.Deck.HandsUIContainers = new List<GameObject> { mano1, mano2 };

            // Each player's panel holds two melds: scroll view > viewport (drops go into its first
            // child) > the meld container, which reports its changes to the facade.
            table.CalculationPanels = Obj("CalculationPanels", principal.transform).transform;
            var melds = new[] { new[] { "Jugada1", "Jugada2" }, new[] { "JugadaIA1", "JugadaIA2" } };
            for (int p = 0; p < 2; p++)
            {
                var panel = Hidden(Obj("CalculoJugador" + (p + 1), table.CalculationPanels, typeof(Image)));
                foreach (var name in melds[p])
                {
                    var scroll = Obj("Scroll" + name, panel.transform, typeof(ScrollRect));
                    var viewport = Obj("Viewport" + name, scroll.transform, "ParentContainer", typeof(Dropzone));
                    var meld = Obj(name, viewport.transform, typeof(ChildrenChange));
                    meld.GetComponent<ChildrenChange>().OnChildrenCountChange.AddListener(_ => addRemoveCardToMatchContainer());
                }
            }
            Obj("CalculoJugador1Abajo", table.CalculationPanels);
            Obj("CalculoJugador2Abajo", table.CalculationPanels);

            var continuar = Button("ContinueBtn", principal.transform, continueToNextState);
            Text("Texto", continuar.transform);
            table.ContinueButton = Hidden(continuar.gameObject);
            table.PlayerCloseToggle = Obj("Cerrar", principal.transform, typeof(Image)).AddComponent<Toggle>();
            table.PlayerCloseToggle.onValueChanged.AddListener(_ => game.SwitchPlayerCards());
            Hidden(table.PlayerCloseToggle.gameObject);

            table.ScreenBlocker = Hidden(Obj("BloqueoPantalla", canvas, typeof(Image)));
            animations.CenterScreenMessage = Hidden(Obj("Mensaje", canvas, typeof(Image)));
            Text("TextoMensaje", animations.CenterScreenMessage.transform);

            // End panel: the round title, the score rows (row i+1 for player i: name, round, total),
            // then the next-round and back-to-menu buttons.
            table.EndPanel = Obj("PanelFinal", canvas, typeof(Image), typeof(SceneChanger));
            var sceneChanger = table.EndPanel.GetComponent<SceneChanger>();
            Text("TextoRonda", Obj("Titulo", table.EndPanel.transform).transform);
            var puntuaciones = Obj("Puntuaciones", table.EndPanel.transform).transform;
            Obj("Cabecera", puntuaciones);
            for (int i = 1; i <= 2; i++)
            {
                var fila = Hidden(Obj("Puntos" + i, puntuaciones)).transform;
                Text("Nombre" + i, fila);
                Text("Ronda" + i, fila);
                Text("Total" + i, fila);
            }
            if (nextRoundButton) Button("SiguienteRonda", table.EndPanel.transform, sceneChanger.ChinchonLoadNextMatch);
            Button("VolverMenu", table.EndPanel.transform, sceneChanger.BackToMainMenu);
            Hidden(table.EndPanel);
            return table;
        }
    }
}
