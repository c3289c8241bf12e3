using UnityEngine;

/// <summary>
/// A dialogue with an icon; closing hides it.
/// </summary>
public class IconDialogue : MonoBehaviour, IUIDialogue
{
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
