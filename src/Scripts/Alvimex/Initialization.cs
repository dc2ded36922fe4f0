/*
 * On start, loads the saved configuration and applies it to the global and match settings, or
 * saves a new default one if loading returns null, then opens the main menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scripts.Alvimex
{
    public class Initialization : MonoBehaviour
    {
        private void Start()
        {
            AlvimexConfiguration alvimexConfiguration = SaveSystem.LoadConfig();
            if (alvimexConfiguration != null)
            {
                GlobalConfig.LoadConfigurations(alvimexConfiguration);
                ScriptableObjects.MatchConfiguration.GetInstance().InitializeVariables(alvimexConfiguration);

            }
            else
            {
                // In this branch the defaults are only saved, not passed to the settings.
                alvimexConfiguration = new AlvimexConfiguration();
                SaveSystem.SaveConfig(alvimexConfiguration);
            }

            SceneManager.LoadScene("MenuPrincipal");


        }

    }
}
