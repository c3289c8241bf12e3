using System;
using UnityEngine;

/// <summary>
/// A tutorial shown over the screen; the player closes it, and then it goes away.
/// </summary>
public class TutorialOverlay : MonoBehaviour
{
    private Action _onFinished;

    public static TutorialOverlay InstantiateTutorial(TutorialOverlay prefab, Action onFinished)
    {
        var overlay = Instantiate(prefab);
        overlay._onFinished = onFinished;
        overlay.gameObject.SetActive(true);
        return overlay;
    }

    /// <summary>
    /// Called by the overlay's close button.
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
        if (_onFinished != null)
        {
            _onFinished();
        }
    }
}
