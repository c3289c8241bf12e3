/*
 * UI Text that offers Label as its localization key and lets the localization system read and
 * replace its text.
 */
using UnityEngine.UI;
using Fungus;

public class LocalizedText : Text, ILocalizable
{
    public string Label;

    public string GetDescription()
    {
        return string.Empty;
    }

    public string GetStandardText()
    {
        return text;
    }

    public string GetStringId()
    {
        return Label;
    }

    public void SetStandardText(string standardText)
    {
        text = standardText;
    }
}
