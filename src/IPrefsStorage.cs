/// <summary>
/// Keeps flags by key, such as the tutorials already shown.
/// </summary>
public interface IPrefsStorage
{
    bool GetBool(string key, bool defaultValue);

    void SetBool(string key, bool value);
}
