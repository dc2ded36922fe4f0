// The host's Brisca1J and BriscaTutorial scenes: the Brisca table as the editor builds it, with
// Logica carrying the game (or the tutorial) and its inspector fields and buttons wired.
using System.Collections.Generic;
using Alvimex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterBriscaScenes()
        {
            SceneManager.Register("Brisca1J", BuildBrisca1J);
            SceneManager.Register("BriscaTutorial", BuildBriscaTutorial);
        }

        static void BuildBrisca1J()
        {
            var logica = Obj("Logica", null).AddComponent<Brisca1J>();
            var mesa = BuildBriscaTable(logica.Salir_de_la_partida);
            // The drop zone over the trump card: a hand card dropped here asks for the swap.
            Obj("MuestraDropzone", mesa.panel, "Muestra", typeof(Image), typeof(Dropzone));

            Wire(logica, mesa);
            logica.tFrente = mesa.frente;
        }

        static void BuildBriscaTutorial()
        {
            var logica = Obj("Logica", null).AddComponent<BriscaTutorial.BriscaTutorial>();
            var mesa = BuildBriscaTable(logica.Salir_de_la_partida);
            // The tutorial opens the drop zone over the trump card only for its swap step.
            logica.MuestraDropzone2 = Hidden(Obj("MuestraDropzone2", mesa.panel, "Muestra", typeof(Image), typeof(Dropzone)));

            // The lesson's panel is up from the start: its first click starts the game.
            logica.TutorialPanel = Obj("PanelTutorial", mesa.panel, typeof(Image));
            logica.TutorialText = Text("TextoTutorial", logica.TutorialPanel.transform);
            logica.TutorialButton = Button("BotonTutorial", logica.TutorialPanel.transform, logica.Clicked);

            Wire(logica, mesa);
        }

        /// <summary>The inspector fields Brisca1J and BriscaTutorial share, by name.</summary>
        static void Wire(dynamic logica, BriscaMesa mesa)
        {
            logica.panel_Principal = mesa.panel;
            logica.EndingPanel = mesa.endingPanel;
            logica.mazo = mesa.mazo;
            logica.muestraPH = mesa.muestraPH;
            logica.btnSalir = mesa.btnSalir;
            logica.nombre1 = mesa.nombre1;
            logica.nombre2 = mesa.nombre2;
            logica.g_jug1 = mesa.g_jug1;
            logica.g_jug2 = mesa.g_jug2;
            logica.manoJ1_content = mesa.manoJ1;
            logica.manoJ2_content = mesa.manoJ2;
            logica.CartaAnimacionMazo = mesa.cartaAnimacionMazo;
            logica.Moneda = mesa.moneda;
            logica.Repartir = mesa.repartir;
            logica.mazo_PH = mesa.mazo_PH;
            logica.bloqueo_J1 = mesa.bloqueo;
            logica.PlayersBGs = mesa.fondos;
        }

        class BriscaMesa
        {
            public Transform panel, manoJ1, manoJ2, mazo_PH;
            public GameObject endingPanel, mazo, muestraPH, btnSalir, nombre1, nombre2, g_jug1, g_jug2;
            public GameObject frente, cartaAnimacionMazo, moneda, repartir, bloqueo;
            public List<GameObject> fondos;
        }

        /// <summary>The objects both Brisca scenes share: table, deck, piles, hands and panels.</summary>
        static BriscaMesa BuildBriscaTable(UnityAction salir)
        {
            Camera();
            var mesa = new BriscaMesa();
            Obj("Tapete", null, typeof(MeshRenderer), typeof(Grounds));

            // The deck's two pieces come first: the shuffled cards follow them as children 2 and on.
            mesa.mazo = Obj("Mazo", null);
            Obj("BaseMazo", mesa.mazo.transform, typeof(MeshRenderer));
            Obj("SombraMazo", mesa.mazo.transform, typeof(MeshRenderer));
            mesa.mazo_PH = Obj("Mazo_PH", null).transform;
            mesa.muestraPH = Hidden(Obj("MuestraPH", null));
            Obj("CaraMuestra", mesa.muestraPH.transform, typeof(MeshRenderer));
            mesa.cartaAnimacionMazo = Hidden(Obj("CartaAnimacionMazo", null));
            Obj("Reverso", mesa.cartaAnimacionMazo.transform, typeof(MeshRenderer));
            mesa.moneda = Hidden(Obj("Moneda", null, typeof(Animator)));
            mesa.repartir = Obj("Repartir", null, typeof(Animator), typeof(RepartirScript));
            Obj("Abajo", mesa.repartir.transform, typeof(MeshRenderer));
            Obj("Arriba", mesa.repartir.transform, typeof(MeshRenderer));
            // Each won pile holds its four pieces first; the won cards follow them.
            mesa.g_jug1 = WonPile("GanadasJ1");
            mesa.g_jug2 = WonPile("GanadasJ2");

            var canvas = Obj("Canvas", null).transform;
            mesa.panel = Obj("PanelPrincipal", canvas, "MainPanel").transform;
            Obj("Mesa", mesa.panel, typeof(Image), typeof(Dropzone));
            mesa.manoJ1 = Obj("ManoJ1", mesa.panel, typeof(Image), typeof(Dropzone)).transform;
            mesa.manoJ2 = Obj("ManoJ2", mesa.panel).transform;
            mesa.fondos = new List<GameObject> { Obj("FondoJ1", mesa.panel, typeof(Image)), Obj("FondoJ2", mesa.panel, typeof(Image)) };
            mesa.nombre1 = Text("Nombre1", mesa.panel).gameObject;
            mesa.nombre2 = Text("Nombre2", mesa.panel).gameObject;
            mesa.frente = Hidden(Obj("Frente", mesa.panel, typeof(Image)));
            Text("TextoFrente", mesa.frente.transform);
            mesa.bloqueo = Obj("BloqueoJ1", mesa.panel, typeof(Image));
            mesa.btnSalir = Button("Salir", mesa.panel, salir).gameObject;

            // The ending panel: a table whose rows (after the header) are each player's name,
            // points of the game and matches won.
            mesa.endingPanel = Hidden(Obj("PanelFinal", canvas, typeof(Image)));
            var tabla = Obj("Tabla", mesa.endingPanel.transform).transform;
            Text("Titulo", tabla);
            var filas = Obj("Filas", tabla).transform;
            Obj("Cabecera", filas);
            for (int jugador = 1; jugador <= 2; jugador++)
            {
                var fila = Hidden(Obj("FilaJ" + jugador, filas)).transform;
                Text("Nombre", fila);
                Text("Puntos", fila);
                Text("Total", fila);
            }
            Button("SalirFinal", mesa.endingPanel.transform, salir);
            return mesa;
        }

        static GameObject WonPile(string name)
        {
            var pile = Obj(name, null);
            for (int i = 1; i <= 4; i++) Obj(name + "_Pieza" + i, pile.transform, typeof(MeshRenderer));
            return pile;
        }
    }
}
