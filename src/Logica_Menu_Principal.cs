/*
 * Runs the main menu. Start plays the menu music, copies the stored volumes, name and AI level
 * into the controls, waits for localization, then applies the saved language. Opening a panel
 * pushes its Menus value and a blocker onto two stacks that the back button pops together. Option
 * controls write to GlobalConfig or the MatchConfiguration singleton. Starting a game or tutorial
 * saves preferences, fixes the deck and, half a second later, loads the scene for the selected
 * game.
 */
using System.Collections.Generic;
using ScriptableObjects;
using Scripts.Alvimex;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.ResourceManagement.AsyncOperations;
using System;

public class Logica_Menu_Principal : MonoBehaviour
{
    public GameObject bloqueo_menu_principal;
    public GameObject bloqueo_menu_seleccion_juego;
    public GameObject GameOptionsScreenBlocker;
    public GameObject TutorialsScreenBlocker;

    public List<GameObject> lista_menus; //lista con todos los menus, cada uno tendra un nombre
    [SerializeField]
    List<GameObject> lista_ultimo_bloqueo;
    [SerializeField]
    List<Menus> lista_ultimo_menu; //lista con el ultimo menu o submenu que se ha accedido

    public TMP_Dropdown desplegableSeleccionarBaraja;
    public TMP_Dropdown desplegable_numero_cartas_mazo;
    public TMP_Dropdown IALevelDropdown;
    public TMP_Dropdown desplegableIdioma;
    public Slider VolumeBar;
    public Slider MusicVolumeBar;

    public TMP_InputField NombreInput;

    public TMP_Text AlvimexVersion;

    [SerializeField]
    private int _barajaActual = 0;
    /// <summary>
    /// 1 or 2, as set by the game and tutorial buttons; any other value makes LaunchSelectedGame
    /// load nothing.
    /// </summary>
    private int _selectedGame; //GameId = (MatchConfiguration.BRISCA, MatchConfiguration.CHINCHON)
    /// <summary>
    /// Set only by LoadTutorial; nothing here clears it.
    /// </summary>
    private bool _loadTutorial;

    /// <summary>
    /// Localization keys in dropdown order: index 0 for EASY, 1 for NORMAL.
    /// </summary>
    private readonly List<string> DifficultyList = new List<string>()
    {
        "Difficulty_1",
        "Difficulty_2"
    };


    private System.Collections.IEnumerator Start()
    {
        Sonido.Instance.PlayMusic(SONIDO_NOMBRE.MAIN_MENU_MUSIC);
        lista_ultimo_bloqueo = new List<GameObject>();
        lista_ultimo_menu = new List<Menus>();

        this._barajaActual = 0;

        // Setting a slider value fires its onValueChanged listeners when the value changes, so
        // these lines also pass the sliders to Sonido and write the volumes back through
        // GlobalConfig.
        VolumeBar.value = GlobalConfig.GetAudioVolume();
        MusicVolumeBar.value = GlobalConfig.GetMusicVolume();
        NombreInput.text = GlobalConfig.GetPlayerName();

        //update the difficulty dropdown for first loading
        if (MatchConfiguration.GetInstance().IALevel == IALevelEnum.EASY)
        {
            IALevelDropdown.value = 0;
        }
        else if (MatchConfiguration.GetInstance().IALevel == IALevelEnum.NORMAL)
        {
            IALevelDropdown.value = 1;
        }

        var initializationOperation = LocalizationSettings.InitializationOperation;
        yield return initializationOperation;

        // A failed initialization is only logged; the language is still applied.
        if (initializationOperation.Status != AsyncOperationStatus.Succeeded)
        {
            Debug.LogError($"Error loading locals: {initializationOperation.OperationException}");
        }

        // Example: with saved language 1 and the dropdown at 0, this fires CambiarIdioma, which
        // stores 1, sets the locale and calls LoadLanguage again; that second call finds the value
        // already 1 and fires nothing.
        LoadLanguage();

        LocalizeStaticDataDropdown(IALevelDropdown, DifficultyList);
    }

    /// <summary>
    /// Option i takes the localized text of key i, so the key list must be at least as long as the
    /// options; the caption is set separately from the key at the current value.
    /// </summary>
    private void LocalizeStaticDataDropdown(TMP_Dropdown tmpDropdown, IList<string> localesKeyList)
    {
        for (int i = 0; i < tmpDropdown.options.Count; i++)
        {
            tmpDropdown.options[i].text = localesKeyList[i].GetStringForUI();
        }
        tmpDropdown.captionText.text = localesKeyList[tmpDropdown.value].GetStringForUI();
    }

    /// <summary>
    /// Switches on the Menu value of the given panel, then activates the first entry of lista_menus
    /// with that value, pushes the value and a blocker, and plays the accept sound; values with no
    /// case do nothing.
    /// </summary>
    public void Cargar_Menu(GameObject _go)
    {
        switch (_go.GetComponent<Menu>().nombre)
        {
            case Menus.SELECCIONAR_JUEGOS:
                foreach (GameObject go in lista_menus)
                    if (go.GetComponent<Menu>().nombre == Menus.SELECCIONAR_JUEGOS)
                    { //cada objeto de lista_menus es un Menu
                        go.SetActive(true);
                        break;
                    }
                this.lista_ultimo_menu.Add(Menus.SELECCIONAR_JUEGOS);
                Activar_Panel(this.bloqueo_menu_principal, true);
                Sonido.Instance.Play(SONIDO_NOMBRE.ACEPTAR);
                break;
            case Menus.OPCIONES:
                foreach (GameObject go in lista_menus)
                    if (go.GetComponent<Menu>().nombre == Menus.OPCIONES)
                    {
                        go.SetActive(true);
                        break;
                    }
                this.lista_ultimo_menu.Add(Menus.OPCIONES);
				Activar_Panel(this.bloqueo_menu_principal, true);
                Sonido.Instance.Play(SONIDO_NOMBRE.ACEPTAR);
                break;
            case Menus.OPCIONES_JUEGO:
                foreach (GameObject go in lista_menus)
                    if (go.GetComponent<Menu>().nombre == Menus.OPCIONES_JUEGO)
                    {
                        go.SetActive(true);
                        break;
                    }
                this.lista_ultimo_menu.Add(Menus.OPCIONES_JUEGO);
                this.Activar_Panel(this.bloqueo_menu_seleccion_juego, true);
                Sonido.Instance.Play(SONIDO_NOMBRE.ACEPTAR);
                // The deck dropdown is filled first, because the card counts are read from the
                // deck at _barajaActual.
                CargarDesplegableBarajasExistentes();
                Cargar_desplegable_numero_cartas_disponibles();
                break;
            case Menus.SELECT_TUTORIAL:
                foreach (GameObject go in lista_menus)
                    if (go.GetComponent<Menu>().nombre == Menus.SELECT_TUTORIAL)
                    {
                        go.SetActive(true);
                        break;
                    }
                this.lista_ultimo_menu.Add(Menus.SELECT_TUTORIAL);
                Activar_Panel(this.bloqueo_menu_principal, true);
                Sonido.Instance.Play(SONIDO_NOMBRE.ACEPTAR);
                break;
            default:
                break;
        }
    }

    public void Menu_Seleccionado()
    {
        Sonido.Instance.Play(SONIDO_NOMBRE.SELECCIONADO);
    }

    /// <summary>
    /// Only activation pushes; hiding never pops, so callers that hide pop for themselves, as
    /// Menu_Atras does.
    /// </summary>
    private void Activar_Panel(GameObject panel_bloqueo, bool activar = true)
    {
        panel_bloqueo.SetActive(activar);
        if (activar)
            this.lista_ultimo_bloqueo.Add(panel_bloqueo);
    }

    /// <summary>
    /// Needs at least one entry on each stack. Example: Jugar then Brisca leaves menus
    /// [SELECCIONAR_JUEGOS, OPCIONES_JUEGO] and two blockers; one back hides the game options and
    /// their blocker, a second hides the games panel and the main blocker.
    /// </summary>
    public void Menu_Atras()
    {
        foreach (GameObject go in lista_menus) //cargar panel de juegos
            if (go.GetComponent<Menu>().nombre == this.lista_ultimo_menu[this.lista_ultimo_menu.Count - 1])
            {
                this.lista_ultimo_menu.RemoveAt(this.lista_ultimo_menu.Count - 1);
                this.Activar_Panel(go, false);
                break;
            }
        Sonido.Instance.Play(SONIDO_NOMBRE.ATRAS);
        // The top blocker is popped even when no panel matched the top menu.
        this.Activar_Panel(this.lista_ultimo_bloqueo[this.lista_ultimo_bloqueo.Count - 1], false);
        this.lista_ultimo_bloqueo.RemoveAt(this.lista_ultimo_bloqueo.Count - 1);
    }

    public void Salir()
    {
        Sonido.Instance.Play(SONIDO_NOMBRE.ACEPTAR);
        Application.Quit();
    }

    /// <summary>
    /// Pushes a blocker with no matching menu entry; the deck name is taken from SPA_DECKS at
    /// _barajaActual before preferences are saved.
    /// </summary>
    public void LoadGame()
    {
        this.Activar_Panel(GameOptionsScreenBlocker, true);
        MatchConfiguration.GetInstance().DeckName = GlobalConfig.SPA_DECKS[_barajaActual];
        SavePreferences();
        Sonido.Instance.Play(SONIDO_NOMBRE.JUGAR);

        StartCoroutine(LaunchSelectedGame());
    }

    public void LoadTutorial()
    {
        // Two blockers are pushed on this path: this one and the one LoadGame adds.
        this.Activar_Panel(TutorialsScreenBlocker, true);
        _loadTutorial = true;
        LoadGame();
    }

    /// <summary>
    /// AlvimexConfiguration is built fresh here and saved as is; whatever it holds comes from its
    /// own constructor.
    /// </summary>
    public static void SavePreferences()
    {
        AlvimexConfiguration config = new AlvimexConfiguration();
        SaveSystem.SaveConfig(config);
    }

    private System.Collections.IEnumerator LaunchSelectedGame()
    {
        // WaitForSeconds counts scaled time, so a zero Time.timeScale holds the scene load back.
        yield return new WaitForSeconds(0.5f);

        // 1 selects Brisca and 2 Chinchon, each using its tutorial scene when _loadTutorial is
        // set.
        switch (_selectedGame)
        {
            case 1:
                MatchConfiguration.GetInstance().GameId = GamesEnum.BRISCA;
                if (!this._loadTutorial)
                {
                    SceneManager.LoadScene("Brisca1J");
                }
                else
                {
                    SceneManager.LoadScene("BriscaTutorial");
                }
                break;
            case 2:
                MatchConfiguration.GetInstance().GameId = GamesEnum.CHINCHON;
                if (!this._loadTutorial)
                {
                    SceneManager.LoadScene("Chinchon1J");
                } else {
                    SceneManager.LoadScene("ChinchonTutorial");
                }
                break;
            default:
                break;
        }
    }

    public void SelectGame(int GameNumber)
    {
        this._selectedGame = GameNumber;
    }
    
    public void SelectTutorial(int GameNumber)
    {
        this.SelectGame(GameNumber);
    }

    /// <summary>
    /// Each option is the text before the first '-' of a deck name, so every name needs a dash or
    /// Substring throws; the option matching the current DeckName's prefix is selected, the last
    /// match winning, and with no match the value stays.
    /// </summary>
    private void CargarDesplegableBarajasExistentes()
    {
        List<string> barajas = new List<string>();

        for (int i = 0; i < GlobalConfig.SPA_DECKS.Count; i++)
        { //por cada baraja, metemos las iniciales en la lista de barajas
            barajas.Add(GlobalConfig.SPA_DECKS[i].Substring(0, GlobalConfig.SPA_DECKS[i].IndexOf('-')));
        }

        this.desplegableSeleccionarBaraja.ClearOptions();
        this.desplegableSeleccionarBaraja.AddOptions(barajas);

        string nombre_baraja_preferida = MatchConfiguration.GetInstance().DeckName.Substring(0, MatchConfiguration.GetInstance().DeckName.IndexOf('-'));
        for (int i = 0; i < desplegableSeleccionarBaraja.options.Count; i++)
        {
            if (desplegableSeleccionarBaraja.options[i].text == nombre_baraja_preferida)
            {
                this.desplegableSeleccionarBaraja.value = i;
            }
        }
    }

    /// <summary>
    /// The third dash-separated field is the deck's total: 48 or more offers "48" and "40", 40 to
    /// 47 only "40", fewer nothing. A name with under three fields raises IndexOutOfRangeException,
    /// which this catch does not handle.
    /// </summary>
    private void Cargar_desplegable_numero_cartas_disponibles()
    {
        string[] detalles_baraja = GlobalConfig.SPA_DECKS[_barajaActual].Split('-');
        List<string> numero_cartas_disponibles = new List<string>();

        desplegable_numero_cartas_mazo.ClearOptions();
        try
        {

            int cartas_totales = int.Parse(detalles_baraja[2]);
            if (cartas_totales >= 48) numero_cartas_disponibles.Add("48");
            if (cartas_totales >= 40) numero_cartas_disponibles.Add("40");
            desplegable_numero_cartas_mazo.AddOptions(numero_cartas_disponibles);

            for (int i = 0; i < desplegable_numero_cartas_mazo.options.Count; i++)
            {
                int cartas_de_la_opcion_actual = int.Parse(desplegable_numero_cartas_mazo.options[i].text);
                if (cartas_de_la_opcion_actual == MatchConfiguration.GetInstance().NumCardsInDeck)
                {
                    desplegable_numero_cartas_mazo.value = i;
                }
            }
            // The count follows the option shown, also when the saved one is not offered.
            CambiarNumeroCartas();
        }
        catch (System.FormatException)
        {
            System.Console.WriteLine("Unable to convert '{0}'.", detalles_baraja[2]);
        }
    }

    public void CambiarBaraja()
    {
        // Matches decks by prefix against the caption; the last deck starting with it wins, and
        // with no match _barajaActual keeps its value.
        string baraja_seleccionada = this.desplegableSeleccionarBaraja.captionText.text;

        for (int i = 0; i < GlobalConfig.SPA_DECKS.Count; i++)
            if (GlobalConfig.SPA_DECKS[i].IndexOf(baraja_seleccionada) == 0)
                _barajaActual = i;

        Cargar_desplegable_numero_cartas_disponibles();
    }

    public void CambiarNumeroCartas()
    {

        // An empty caption, as when the dropdown has no options, fails to parse and leaves
        // NumCardsInDeck unchanged.
        try
        {
            //se podria confundir con MatchConfiguration.GetInstance().Numero_de_cartas
            MatchConfiguration.GetInstance().NumCardsInDeck = int.Parse(desplegable_numero_cartas_mazo.captionText.text);
        }
        catch (System.FormatException)
        {
            System.Console.WriteLine("Unable to convert '{0}'.", desplegable_numero_cartas_mazo.captionText.text);
        }
    }

    public void CambiarVolumen()
    {
        // Sonido gets the slider first; then the value is stored and written to PlayerPrefs.
        Sonido.Instance.ChangeSoundVolume(VolumeBar);

        GlobalConfig.SetAudioVolume(VolumeBar.value);
    }

    public void ChangeMusicVolume()
    {
        Sonido.Instance.ChangeMusicVolume(MusicVolumeBar);

        GlobalConfig.SetMusicVolume(MusicVolumeBar.value);
    }

    public void CambiarNombre()
    {
        GlobalConfig.SetPlayerName(NombreInput.text);
    }

    public void CambiarIdioma()
    {
        GlobalConfig.SetLanguage(desplegableIdioma.value);
        desplegableIdioma.value.SetLocale();
        LoadLanguage();

        //Section for set the new doubts after the language was changed
        LocalizeStaticDataDropdown(IALevelDropdown, DifficultyList);

    }

    private void LoadLanguage()
    {
        int savedLanguage = GlobalConfig.GetLanguage();
        desplegableIdioma.value = savedLanguage;
        // The version shown is the running Application.version, not
        // GlobalConfig.GetCurrentAppVersion.
        AlvimexVersion.SetLocalizedText("Version", "{localeKey} " + Application.version);
    }

    public void SetMatches(Slider MatchesSlider)
    {
        // The cast drops any fraction, e.g. 2.7 gives 2; the menu slider uses whole numbers.
        MatchConfiguration.GetInstance().MaxMatches = (int)MatchesSlider.value;
    }

    public void SetIALevel(TMP_Dropdown IADropdown)
    {
        // Index 1 maps to NORMAL and every other index, 0 included, to EASY.
        switch (IADropdown.value)
        {
            case 1:
                MatchConfiguration.GetInstance().IALevel = IALevelEnum.NORMAL;
                break;
            default:
                MatchConfiguration.GetInstance().IALevel = IALevelEnum.EASY;
                break;
        }
    }
}
