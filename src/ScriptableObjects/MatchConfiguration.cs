/*
 * Holds the match settings in a nested ScriptableObject reached through a static accessor.
 * GetInstance first reuses the cached object, then any loaded instance Unity can find, and only
 * creates a new one as a last resort. The constructor sets defaults. InitializeVariables later
 * replaces the deck, card count, match limit and IA level from an AlvimexConfiguration. Player
 * names are not stored settings: each request rebuilds them.
 */
using System.Collections.Generic;
using Scripts.Alvimex;

namespace ScriptableObjects
{
    using UnityEngine;

    public class MatchConfiguration : ScriptableObject
    {
        public static MatchConfigurationManager GetInstance()
        {
            return MatchConfigurationManager.GetInstance();
        }

        public class MatchConfigurationManager : ScriptableObject
        {
            /// <summary>
            /// Tested with Unity's bool conversion, which also treats a destroyed object as
            /// missing.
            /// </summary>
            private static MatchConfigurationManager _instance;
            
            public GamesEnum GameId;

            /// <summary>
            /// Rebuilt by every GetPlayersNames call, so its earlier contents are never read.
            /// </summary>
            private IList<string> PlayersNames;
            public int NumCardsInDeck;

            public string DeckName;

            
            //Chinchon
            public IList<int> CurrentScores;
            public int CurrentRound;
            public int MaxRounds;
            /// <summary>
            /// Not set by the constructor, so it stays 0 until InitializeVariables runs.
            /// </summary>
            public int MaxMatches;

            //IA Player or CPU
            public IALevelEnum IALevel;
            

            public MatchConfigurationManager()
            {
                GameId = GamesEnum.CHINCHON;
                PlayersNames = new List<string>();
                NumCardsInDeck = 40;
                DeckName = GlobalConfig.SPA_DECKS[0];
                // Five score slots, all starting at zero.
                CurrentScores = new List<int> {0,0,0,0,0};
                CurrentRound = 1;
                MaxRounds = 1;
                IALevel = IALevelEnum.EASY;
            }
            
            public static MatchConfigurationManager GetInstance()
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<MatchConfigurationManager>();
                }

                if (!_instance)
                {
                    _instance = CreateInstance<MatchConfigurationManager>();
                }

                return _instance;
            }

            public IList<string> GetPlayersNames()
            {
                // Always returns exactly two names, the local player's and "IA", in that order, as
                // a new list each call.
                PlayersNames = new List<string>();
                PlayersNames.Add(GlobalConfig.GetPlayerName());
                PlayersNames.Add("IA");
                return PlayersNames;
            }

            /// <summary>
            /// Leaves the game id, scores and rounds unchanged.
            /// </summary>
            public void InitializeVariables(AlvimexConfiguration Configuration)
            {
                DeckName = Configuration.CurrentDeckName;
                NumCardsInDeck = Configuration.CurrentNumberCards;
                MaxMatches = Configuration.MaxMatches;
                IALevel = Configuration.IALevel;
            }
        }
        
    }
}
