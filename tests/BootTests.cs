/*
 * Checks the game's start-up and localization. With no save file, Boot must write a default
 * configuration and open the main menu; with one saved, it must restore the player and match
 * settings and show them in the menu. A save file holding another serialized type must make
 * LoadConfig throw. The tests share one config file on disk and static settings, so the later ones
 * delete the file in finally and the locale test puts locale 0 back.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ScriptableObjects;
using Scripts.Alvimex;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstStartSavesADefaultConfigurationAndOpensTheMenu()
        {
            // File.Delete does nothing when the file is absent, so this runs the same on a machine
            // that has never saved.
            File.Delete(Setup.ConfigFile);
            Setup.Boot();
            Assert.True(File.Exists(Setup.ConfigFile));
            Assert.Equal("MenuPrincipal", SceneManager.GetActiveScene().name);
            Assert.Contains("Jugar [button]", Setup.Screen());
        }

        [Fact]
        public void LaterStartLoadsTheSavedConfiguration()
        {
            var match = MatchConfiguration.GetInstance();
            GlobalConfig.SetPlayerName("Ana");
            GlobalConfig.SetAudioVolume(0.3f);
            GlobalConfig.SetMusicVolume(0.1f);
            GlobalConfig.SetLanguage(1);
            (match.NumCardsInDeck, match.MaxMatches, match.IALevel) = (48, 3, IALevelEnum.NORMAL);
            SaveSystem.SaveConfig(new AlvimexConfiguration());
            try
            {
                var menu = Setup.Boot();
                // Fetching the instance again checks what Boot left in place, not the object
                // filled in above.
                match = MatchConfiguration.GetInstance();
                Assert.Equal(("Ana", 0.3f, 0.1f, 1), (GlobalConfig.GetPlayerName(), GlobalConfig.GetAudioVolume(), GlobalConfig.GetMusicVolume(), GlobalConfig.GetLanguage()));
                Assert.Equal((48, 3, IALevelEnum.NORMAL), (match.NumCardsInDeck, match.MaxMatches, match.IALevel));
                // The menu shows them, in English.
                Assert.Equal(("Ana", 0.3f, 1), (menu.NombreInput.text, menu.VolumeBar.value, menu.desplegableIdioma.value));
                // Application.version is "1.0" in the runtime shown, which this text matches.
                Assert.Contains("\"Version 1.0\"", Setup.Screen());
            }
            finally
            {
                File.Delete(Setup.ConfigFile);
            }
        }

        [Fact]
        public void ASaveFileHoldingAnotherTypeIsRefused()
        {
            // The stream is well formed but holds a List<string>, so the expected exception is
            // about the stored type, not damaged bytes.
            using (var stream = File.Create(Setup.ConfigFile))
                new BinaryFormatter().Serialize(stream, new List<string> { "Ana" });
            try
            {
                Assert.Throws<SerializationException>(() => SaveSystem.LoadConfig());
            }
            finally { File.Delete(Setup.ConfigFile); }
        }

        [Fact]
        public void SetLocalizedTextFillsTheKeyFromTheTableInTheSelectedLocale()
        {
            Engine.Reset();
            var text = new GameObject("Texto").AddComponent<TMPro.TextMeshProUGUI>();
            try
            {
                0.SetLocale();
                // The key's translation replaces {localeKey}: under locale 0 "Round" becomes
                // "Ronda", giving "Ronda: 2".
                text.SetLocalizedText("Round", "{localeKey}: 2");
                Assert.Equal("Ronda: 2", text.text);
                1.SetLocale();
                text.SetLocalizedText("Round", "{localeKey}: 2");
                Assert.Equal("Round: 2", text.text);
                // A template without the placeholder gives the bare translation.
                text.SetLocalizedText("Continue", "Sigue");
                Assert.Equal("Continue", text.text);
            }
            finally { 0.SetLocale(); }
        }
    }
}
