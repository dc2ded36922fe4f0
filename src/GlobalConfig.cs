/*
 * Keeps settings in static fields with built-in defaults. Each setter updates its field and writes
 * the matching PlayerPrefs key, while LoadConfigurations overwrites every field from a saved
 * configuration without writing PlayerPrefs.
 */
using Scripts.Alvimex;
using System.Collections.Generic;
using UnityEngine;

public static class GlobalConfig
{
    /// <summary>
    /// Entries are dash-separated fields: the menu shows the text before the first dash and reads
    /// the card count from the third field.
    /// </summary>
    public static readonly List<string> SPA_DECKS = new(){ "NaipesLibres-ES-48-L-N" };
    public static readonly List<string> FRE_DECKS = new(){ "PokerCards-FR-48-L-M" };
    private static string _playerName = "Player";
    private static float _volume = .6f;
    private static float _musicVolume = .25f;
    /// <summary>
    /// -1 marks unset; GetLanguage turns it into 0 on first read.
    /// </summary>
    private static int _language = -1;
    /// <summary>
    /// Read once when the class initializes; LoadConfigurations may replace it.
    /// </summary>
    private static string _currentVersion = Application.version;


    public static string GetPlayerName()
    {
        return _playerName;
    }
    
    public static float GetAudioVolume()
    {
        return _volume;
    }
    
    public static float GetMusicVolume()
    {
        return _musicVolume;
    }
    
    public static int GetLanguage()
    {
        if(_language < 0) _language = 0;
        return _language;
    }

    public static string GetCurrentAppVersion()
    {
        return _currentVersion ?? "";
    }

    public static void SetPlayerName(string playerName)
    {
        _playerName = playerName;
        PlayerPrefs.SetString("PlayerName", playerName);
    }
    
    public static void SetAudioVolume(float audioVolume)
    {
        _volume = audioVolume;
        PlayerPrefs.SetFloat("Volume", audioVolume);
    }
    
    public static void SetMusicVolume(float musicVolume)
    {
        _musicVolume = musicVolume;
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
    }
    
    public static void SetLanguage(int language)
    {
        _language = language;
        PlayerPrefs.SetInt("Language", language);
    }
    
    public static void LoadConfigurations(AlvimexConfiguration Configuration)
    {
        GlobalConfig._playerName = Configuration.PlayerName;
        GlobalConfig._volume = Configuration.Volume;
        GlobalConfig._musicVolume = Configuration.MusicVolume;
        GlobalConfig._language = Configuration.Language;

        // A null or empty saved version falls back to the running Application.version.
        if(Configuration.AppVersion is null || Configuration.AppVersion == "")
            GlobalConfig._currentVersion = Application.version;
        else
            GlobalConfig._currentVersion = Configuration.AppVersion;
    }
}
