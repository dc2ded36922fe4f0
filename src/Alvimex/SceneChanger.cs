using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static ScriptableObjects.MatchConfiguration;

namespace Alvimex
{
    public class SceneChanger : MonoBehaviour
    {
        /// <summary>
        /// Go to the Main Menu Scene, resetting the round and the scores
        /// </summary>
        public void BackToMainMenu()
        {
            // Rounds count from 1 here, and five zero scores are stored regardless of how many
            // players took part.
            MatchConfigurationManager.GetInstance().CurrentRound = 1;
            MatchConfigurationManager.GetInstance().CurrentScores = new List<int> { 0, 0, 0, 0, 0 };
            
            Sonido.Instance.Stops();
            SceneManager.LoadScene("MenuPrincipal");
        }

        /// <summary>
        /// Go to the next round, loading the Chinchon 1J scene
        /// </summary>
        public void ChinchonLoadNextMatch()
        {
            // Only the round number moves on; the accumulated scores are kept for the next round.
            MatchConfigurationManager.GetInstance().CurrentRound++;
            SceneManager.LoadScene("Chinchon1J");
        }

    }
}
