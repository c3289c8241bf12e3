/*
 * Static properties read and write each setting under its own settings. key. The volumes and the
 * language go straight to PlayerPrefs, and the on/off flags go through an IPrefsStorage. A key
 * never set reads as its getter's default, so the volumes start at 1, typing, parallax and
 * vibration start on, and fullscreen and manual language choice start off.
 */
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs.
/// </summary>
public static class GameSettings
{
    private static readonly IPrefsStorage _storage = new PlayerPrefsStorage();

    public static float MusicVolume
    {
        get { return PlayerPrefs.GetFloat("settings.music_volume", 1f); }
        // Save writes every changed pref to disk at once, so a new volume is kept even if the game
        // does not quit normally.
        set { PlayerPrefs.SetFloat("settings.music_volume", value); PlayerPrefs.Save(); }
    }

    public static float SoundVolume
    {
        get { return PlayerPrefs.GetFloat("settings.sound_volume", 1f); }
        set { PlayerPrefs.SetFloat("settings.sound_volume", value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Empty until a language is chosen.
    /// </summary>
    public static string Language
    {
        get { return PlayerPrefs.GetString("settings.language", string.Empty); }
        set { PlayerPrefs.SetString("settings.language", value); PlayerPrefs.Save(); }
    }

    public static bool TextTyping
    {
        get { return _storage.GetBool("settings.text_typing", true); }
        set { _storage.SetBool("settings.text_typing", value); }
    }

    public static bool Parallax
    {
        get { return _storage.GetBool("settings.parallax", true); }
        set { _storage.SetBool("settings.parallax", value); }
    }

    public static bool Vibration
    {
        get { return _storage.GetBool("settings.vibration", true); }
        set { _storage.SetBool("settings.vibration", value); }
    }

    public static bool Fullscreen
    {
        get { return _storage.GetBool("settings.fullscreen", false); }
        set { _storage.SetBool("settings.fullscreen", value); }
    }

    public static bool LanguageManualSelected
    {
        get { return _storage.GetBool("settings.language_manual", false); }
        set { _storage.SetBool("settings.language_manual", value); }
    }
}
