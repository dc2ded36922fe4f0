/*
 * Copies the player's global settings (name, volumes, language, app version) and the current match
 * setup (deck, card count, match limit, AI level) into one serializable object when it is
 * constructed. Later changes to either source do not reach an existing instance.
 */
using System;
using Scripts.Alvimex;
using ScriptableObjects;

/// <summary>
/// The attribute lets serializers store these public fields, so a saved instance can restore both
/// sets of settings.
/// </summary>
[Serializable]
public class AlvimexConfiguration
{
    public string PlayerName;
    public float Volume;
    public float MusicVolume;
    public int Language;
    public string AppVersion;

    public string CurrentDeckName;
    public int CurrentNumberCards;
    public int MaxMatches;
    public IALevelEnum IALevel;

    /// <summary>
    /// Constructor
    /// </summary>
    public AlvimexConfiguration()
    {
        PlayerName = GlobalConfig.GetPlayerName();
        Volume = GlobalConfig.GetAudioVolume();
        MusicVolume = GlobalConfig.GetMusicVolume();
        Language = GlobalConfig.GetLanguage();
        AppVersion = GlobalConfig.GetCurrentAppVersion();

        // Match Configuration variables (values must be saved to reuse our settings)
        CurrentDeckName = MatchConfiguration.GetInstance().DeckName;
        CurrentNumberCards = MatchConfiguration.GetInstance().NumCardsInDeck;
        MaxMatches = MatchConfiguration.GetInstance().MaxMatches;
        IALevel = MatchConfiguration.GetInstance().IALevel;
    }
}
