// The host's MenuPrincipal scene: the main menu's panels, blockers and controls, wired to
// Logica_Menu_Principal as the inspector wires them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the main menu in code and assigns every public field of Logica_Menu_Principal;
        /// its Start reads the sliders, name input, dropdowns and version text, and Unity calls
        /// that Start only after this method has set them.
        /// </summary>
        static void BuildMenuPrincipal()
        {
            Camera();
            var canvas = Obj("Canvas", null).transform;
            var logica = Obj("Logica", null).AddComponent<Logica_Menu_Principal>();

            var principal = Obj("MenuPrincipal", canvas).transform;
            // Cargar_Menu and Menu_Atras look panels up in lista_menus by this Menus value, so a
            // panel left out of the list can never be opened or closed.
            var juegos = Panel("MenuSeleccionJuegos", canvas, Menus.SELECCIONAR_JUEGOS);
            var opciones = Panel("MenuOpciones", canvas, Menus.OPCIONES);
            var opcionesJuego = Panel("MenuOpcionesJuego", canvas, Menus.OPCIONES_JUEGO);
            var tutoriales = Panel("MenuTutoriales", canvas, Menus.SELECT_TUTORIAL);
            logica.lista_menus = new List<GameObject> { juegos, opciones, opcionesJuego, tutoriales };

            // Cargar_Menu stacks the first blocker for the games, options and tutorial panels and
            // the second for game options; LoadGame and LoadTutorial use the last two.
            logica.bloqueo_menu_principal = Hidden(Obj("BloqueoMenuPrincipal", canvas, typeof(Image)));
            logica.bloqueo_menu_seleccion_juego = Hidden(Obj("BloqueoSeleccionJuego", canvas, typeof(Image)));
            logica.GameOptionsScreenBlocker = Hidden(Obj("BloqueoOpcionesJuego", canvas, typeof(Image)));
            logica.TutorialsScreenBlocker = Hidden(Obj("BloqueoTutoriales", canvas, typeof(Image)));
            // The blockers cover the panels below them, so the panels are drawn above in this order.
            foreach (var panel in new[] { juegos, opciones, opcionesJuego, tutoriales }) panel.transform.SetAsLastSibling();

            MenuButton("Jugar", principal, () => logica.Cargar_Menu(juegos));
            MenuButton("Opciones", principal, () => logica.Cargar_Menu(opciones));
            MenuButton("Tutoriales", principal, () => logica.Cargar_Menu(tutoriales));
            MenuButton("Salir", principal, logica.Salir);
            logica.AlvimexVersion = Text("Version", principal);

            // SelectGame stores the id LaunchSelectedGame maps to the Brisca or Chinchon scenes,
            // and the same press opens the options panel whose play button starts it.
            MenuButton("Brisca", juegos.transform, () => logica.SelectGame(1), () => logica.Cargar_Menu(opcionesJuego));
            MenuButton("Chinchon", juegos.transform, () => logica.SelectGame(2), () => logica.Cargar_Menu(opcionesJuego));
            MenuButton("AtrasJuegos", juegos.transform, logica.Menu_Atras);

            // Options for these two come from Cargar_Menu each time the game options panel opens.
            logica.desplegableSeleccionarBaraja = Dropdown("Baraja", opcionesJuego.transform);
            logica.desplegableSeleccionarBaraja.onValueChanged.AddListener(_ => logica.CambiarBaraja());
            logica.desplegable_numero_cartas_mazo = Dropdown("NumeroCartas", opcionesJuego.transform);
            logica.desplegable_numero_cartas_mazo.onValueChanged.AddListener(_ => logica.CambiarNumeroCartas());
            // Same keys as DifficultyList, which is localized by position onto these options.
            logica.IALevelDropdown = Dropdown("NivelIA", opcionesJuego.transform, "Difficulty_1", "Difficulty_2");
            logica.IALevelDropdown.onValueChanged.AddListener(_ => logica.SetIALevel(logica.IALevelDropdown));
            // wholeNumbers keeps the value integral, so the int cast in SetMatches loses nothing.
            var partidas = Slider("Partidas", opcionesJuego.transform, 1, 10);
            partidas.wholeNumbers = true;
            partidas.onValueChanged.AddListener(_ => logica.SetMatches(partidas));
            // The search includes inactive children, so the three dropdowns above each gain this
            // second listener and every change plays the selection sound.
            foreach (var dropdown in opcionesJuego.GetComponentsInChildren<TMPro.TMP_Dropdown>(true))
                dropdown.onValueChanged.AddListener(_ => logica.Menu_Seleccionado());
            MenuButton("JugarPartida", opcionesJuego.transform, logica.LoadGame);
            MenuButton("AtrasOpcionesJuego", opcionesJuego.transform, logica.Menu_Atras);

            logica.VolumeBar = Slider("Volumen", opciones.transform);
            logica.VolumeBar.onValueChanged.AddListener(_ => logica.CambiarVolumen());
            logica.MusicVolumeBar = Slider("VolumenMusica", opciones.transform);
            logica.MusicVolumeBar.onValueChanged.AddListener(_ => logica.ChangeMusicVolume());
            // The name is stored once editing ends, not on every keystroke.
            logica.NombreInput = Obj("Nombre", opciones.transform).AddComponent<TMPro.TMP_InputField>();
            logica.NombreInput.onEndEdit.AddListener(_ => logica.CambiarNombre());
            // GlobalConfig.SetLanguage stores this index, so reordering the options would remap
            // saved languages.
            logica.desplegableIdioma = Dropdown("Idioma", opciones.transform, "Español", "English");
            logica.desplegableIdioma.onValueChanged.AddListener(_ => logica.CambiarIdioma());
            MenuButton("AtrasOpciones", opciones.transform, logica.Menu_Atras);

            // This path skips the game options panel, so LoadGame runs with whatever deck index
            // and card count are current.
            MenuButton("TutorialBrisca", tutoriales.transform, () => logica.SelectTutorial(1), logica.LoadTutorial);
            MenuButton("TutorialChinchon", tutoriales.transform, () => logica.SelectTutorial(2), logica.LoadTutorial);
            MenuButton("AtrasTutoriales", tutoriales.transform, logica.Menu_Atras);
        }

        static GameObject Panel(string name, Transform canvas, Menus menu)
        {
            var panel = Obj(name, canvas, typeof(Image));
            panel.AddComponent<Menu>().nombre = menu;
            return Hidden(panel);
        }

        /// <summary>A menu button plays the selection sound on hover (Selectable_Button).</summary>
        static Button MenuButton(string name, Transform parent, params UnityEngine.Events.UnityAction[] onClick)
        {
            var button = Button(name, parent, onClick);
            // Added after the Button that Selectable_Button requires.
            button.gameObject.AddComponent<Selectable_Button>();
            return button;
        }
    }
}
