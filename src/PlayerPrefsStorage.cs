using UnityEngine;

/// <summary>
/// IPrefsStorage on PlayerPrefs; a flag is stored as the int 1 or 0.
/// </summary>
public class PlayerPrefsStorage : IPrefsStorage
{
    public bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
}
