// Test helpers: the settings folder is a temporary one, tests run one at a time (the engine is
// one process-wide loop), and each test starts the host's scenes afresh.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Setup
    {
        public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "alvimex-tests-" + Environment.ProcessId);

        [ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("ALVIMEX_DATA_PATH", DataPath);
        }

        public static string ConfigFile => Path.Combine(DataPath, "config.uration");

        /// <summary>
        /// Starts the host as the start command does and waits for the main menu. As in a new
        /// process, the settings held in memory are the defaults again until the saved file loads.
        /// </summary>
        public static Logica_Menu_Principal Boot()
        {
            UnityEngine.Object.DestroyImmediate(ScriptableObjects.MatchConfiguration.GetInstance());
            if (Sonido.Instance != null) UnityEngine.Object.DestroyImmediate(Sonido.Instance.gameObject);
            GlobalConfig.SetPlayerName("Player");
            GlobalConfig.SetAudioVolume(.6f);
            GlobalConfig.SetMusicVolume(.25f);
            GlobalConfig.SetLanguage(0);
            Scripts.Utils.UnityLocalizationExtension.SetLocale(0);
            Host.Scenes.Start();
            Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Logica_Menu_Principal>() != null, 5), "the main menu did not open");
            Engine.RunFor(0.1f);
            return UnityEngine.Object.FindObjectOfType<Logica_Menu_Principal>();
        }

        /// <summary>Types one command, as at the running program.</summary>
        public static string Type(string command)
        {
            var output = new StringWriter();
            var wait = UnityEngine.Input.Command(command, output);
            Engine.RunFor(Math.Max(wait, 0.05f));
            return output.ToString();
        }

        public static string Screen() => UnityEngine.Input.Look();
    }
}
