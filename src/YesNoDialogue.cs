using UnityEngine;

/// <summary>
/// A dialogue with a yes and a no button; closing hides it.
/// </summary>
public class YesNoDialogue : MonoBehaviour, IUIDialogue
{
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
