using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shown while a scene loads. Loads it through DLCManager, registers the new scene's saveable
/// objects, then hands over to the callers.
/// </summary>
public class LoadingLayer : LayerBase
{
    /// <summary>
    /// Shows the layer and loads the scene. onLoaded runs once the scene is there, before the layer
    /// hides; onStarted runs after it has hidden. Either may be null.
    /// </summary>
    public void Instantiate(string sceneName, Action onLoaded, Action onStarted)
    {
        LayersManager.Push(this);
        StartCoroutine(LoadScene(sceneName, onLoaded, onStarted));
    }

    private IEnumerator LoadScene(string sceneName, Action onLoaded, Action onStarted)
    {
        var operation = DLCManager.LoadSceneAsync(sceneName);
        operation.allowSceneActivation = true;

        while (!operation.isDone)
            yield return null;

        SaveLoadManager.RegisterObjects();

        if (onLoaded != null)
            onLoaded();

        LayersManager.Pop(this);

        if (onStarted != null)
            onStarted();
    }
}
