/*
 * Drives the main menu through the same typed commands a player would use, then checks the
 * results: which panels and blockers are shown, the sound lines printed to the console, the stored
 * settings and the scene that loads. Each test starts with Setup.Boot, which resets the menu and
 * its settings, so no test depends on another's state. Tests that save a configuration delete the
 * file afterwards so that later boots start without it. Capture swaps Console.Out while an action
 * runs, and Occurrences counts sound lines in the captured text.
 */
using System;
using System.IO;
using ScriptableObjects;
using Scripts.Alvimex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// GameObject.Find finds only active objects, so a hidden panel counts as not shown.
        /// </summary>
        static bool Shown(string name) => GameObject.Find(name) != null;

        [Fact]
        public void MenusOpenOverTheirBlockersAndBackUndoesThemInReverse()
        {
            Setup.Boot();
            Setup.Type("click Jugar");
            Assert.True(Shown("MenuSeleccionJuegos") && Shown("BloqueoMenuPrincipal"));
            Setup.Type("click Chinchon");
            Assert.True(Shown("MenuOpcionesJuego") && Shown("BloqueoSeleccionJuego"));
            // Going back must close the game options and its blocker but leave the game selection
            // open beneath it.
            Setup.Type("click AtrasOpcionesJuego");
            Assert.False(Shown("MenuOpcionesJuego") || Shown("BloqueoSeleccionJuego"));
            Assert.True(Shown("MenuSeleccionJuegos") && Shown("BloqueoMenuPrincipal"));
            Setup.Type("click AtrasJuegos");
            Assert.False(Shown("MenuSeleccionJuegos") || Shown("BloqueoMenuPrincipal"));
            // Each button here shares its name with its panel, so one string gives the Menu and
            // Atras names.
            foreach (var (button, panel) in new[] { ("Opciones", "Opciones"), ("Tutoriales", "Tutoriales") })
            {
                Setup.Type("click " + button);
                Assert.True(Shown("Menu" + panel) && Shown("BloqueoMenuPrincipal"));
                Setup.Type("click Atras" + panel);
                Assert.False(Shown("Menu" + panel) || Shown("BloqueoMenuPrincipal"));
            }
            Setup.Type("click Salir");
            // Exiting stops the engine's loop.
            Assert.False(Engine.IsRunning);
        }

        [Fact]
        public void HoverPlaysTheSelectionSoundOncePerEntry()
        {
            Setup.Boot();
            var sounds = Capture(() =>
            {
                Setup.Type("hover Jugar");
                Setup.Type("hover Opciones");
                Setup.Type("hover Opciones");
            });
            // Three hovers give only two sounds, because the repeated hover on Opciones is not a
            // new entry.
            Assert.Equal(2, Occurrences(sounds, "sound: Audio/menuprincipal_seleccionado"));
        }

        [Fact]
        public void OptionsAreStoredAndTheLanguageChangesTheTexts()
        {
            var menu = Setup.Boot();
            try
            {
                Setup.Type("click Opciones");
                Setup.Type("set Volumen 0.3");
                Setup.Type("set VolumenMusica 0.1");
                Setup.Type("set Nombre Ana");
                Setup.Type("set Idioma 1");
                var sources = Sonido.Instance.GetComponentsInChildren<AudioSource>();
                // GetComponentsInChildren lists Sonido's own source before its child's, so index 0
                // carries the effects volume and index 1 carries the music volume.
                Assert.Equal((0.3f, 0.1f), (sources[0].volume, sources[1].volume));
                Assert.Equal(("Ana", 0.3f, 0.1f, 1), (GlobalConfig.GetPlayerName(), GlobalConfig.GetAudioVolume(), GlobalConfig.GetMusicVolume(), GlobalConfig.GetLanguage()));
                Assert.Equal("Ana", PlayerPrefs.GetString("PlayerName"));
                // With language 1 the texts read in English.
                Assert.Equal("Version 1.0", menu.AlvimexVersion.text);
                Assert.Equal("Easy", menu.IALevelDropdown.captionText.text);
            }
            finally
            {
                // The language and name are restored even when an assert fails, so the next tests
                // see the defaults.
                Setup.Type("set Idioma 0");
                GlobalConfig.SetPlayerName("Player");
            }
        }

        [Fact]
        public void GameOptionsAreSavedWhenTheGameIsLaunched()
        {
            Setup.Boot();
            var match = MatchConfiguration.GetInstance();
            try
            {
                Setup.Type("click Jugar");
                Setup.Type("click Chinchon");
                // The deck dropdown offers 48 before 40, which is why option 0 below selects 48.
                Assert.Equal(new[] { "48", "40" }, new[] { Option(0), Option(1) });
                Setup.Type("set NumeroCartas 0");
                // Level index 1 maps to IALevelEnum.NORMAL in the assertion below.
                Setup.Type("set NivelIA 1");
                Setup.Type("set Partidas 3");
                Assert.Equal((48, IALevelEnum.NORMAL, 3), (match.NumCardsInDeck, match.IALevel, match.MaxMatches));
                Setup.Type("click JugarPartida");
                // Launching the game writes the options to disk, and they are read back here.
                var saved = SaveSystem.LoadConfig();
                Assert.Equal((48, IALevelEnum.NORMAL, 3, "NaipesLibres-ES-48-L-N"), (saved.CurrentNumberCards, saved.IALevel, saved.MaxMatches, saved.CurrentDeckName));
            }
            finally { File.Delete(Setup.ConfigFile); }

            // Reads the text of the main menu's deck dropdown at position i.
            static string Option(int i) => UnityEngine.Object.FindObjectOfType<Logica_Menu_Principal>().desplegable_numero_cartas_mazo.options[i].text;
        }

        [Theory]
        [InlineData("Jugar", "Brisca", "JugarPartida", "Brisca1J", GamesEnum.BRISCA)]
        [InlineData("Jugar", "Chinchon", "JugarPartida", "Chinchon1J", GamesEnum.CHINCHON)]
        [InlineData("Tutoriales", "TutorialBrisca", null, "BriscaTutorial", GamesEnum.BRISCA)]
        [InlineData("Tutoriales", "TutorialChinchon", null, "ChinchonTutorial", GamesEnum.CHINCHON)]
        public void EachGameLoadsItsSceneHalfASecondAfterLaunch(string menu, string game, string launch, string scene, GamesEnum id)
        {
            Setup.Boot();
            Setup.Type("click " + menu);
            Setup.Type("click " + game);
            // Tutorials start on the game's own click and have no separate launch button.
            if (launch != null) Setup.Type("click " + launch);
            // Right after the launch the menu scene is still active, so the load must be delayed.
            Assert.Equal("MenuPrincipal", SceneManager.GetActiveScene().name);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == scene, 2));
            Assert.Equal(id, MatchConfiguration.GetInstance().GameId);
            // Removes the configuration written at launch so that it does not reach later boots.
            File.Delete(Setup.ConfigFile);
        }

        /// <summary>Cues whose clip lay at another position than the enum value before the enums were merged.</summary>
        [Theory]
        [InlineData(SONIDO_NOMBRE.WIN_SHORT, "Audio/ganar2_215773__sampleuser__win")]
        [InlineData(SONIDO_NOMBRE.LOSE_SHORT, "Audio/perder2")]
        [InlineData(SONIDO_NOMBRE.MOVEOUTCARDS, "Audio/MoveOutCards")]
        [InlineData(SONIDO_NOMBRE.SELECCIONADO, "Audio/menuprincipal_seleccionado")]
        public void SonidoPlaysTheClipOfEachCue(SONIDO_NOMBRE cue, string clip)
        {
            Setup.Boot();
            // Trim drops the line break that ends the printed sound line.
            Assert.Equal("sound: " + clip, Capture(() => Sonido.Instance.Play(cue)).Trim());
        }

        [Fact]
        public void SonidoPlaysMusicOnItsChildSourceAndStopsBoth()
        {
            Setup.Boot();
            Assert.Equal("sound: Audio/park_ambience", Capture(() => Sonido.Instance.PlayMusic(SONIDO_NOMBRE.PARK_MUSIC)).Trim());
            // Music plays on Sonido's first child, not on its own source.
            var music = Sonido.Instance.transform.GetChild(0).GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Sonido.Instance.Stops();
            Assert.False(music.isPlaying);
            Assert.Null(music.clip);
        }

        [Fact]
        public void SonidoStaysOneWhenItsSceneLoadsAgain()
        {
            Setup.Boot();
            var sonido = Sonido.Instance;
            // Reloading the boot scene would otherwise bring a second Sonido.
            SceneManager.LoadScene(Host.Scenes.Boot);
            Engine.RunFor(0.5f);
            Assert.True(Shown("MenuPrincipal"));
            Assert.Same(sonido, Sonido.Instance);
            // Screen lists one object per line, so exactly one line may read Sonido.
            Assert.Single(Setup.Screen().Split('\n'), line => line.Trim() == "Sonido");
        }

        static string Capture(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            // The finally block restores the console even when the action throws, so later output
            // is not swallowed.
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }



        /// <summary>
        /// Removing every match and dividing the lost length by the part's length gives the count:
        /// "ab-ab" with "ab" loses 4 characters, and 4 / 2 = 2.
        /// </summary>
        static int Occurrences(string text, string part) => (text.Length - text.Replace(part, "").Length) / part.Length;
    }
}
