using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stack of UI layers. The scene holds one LayersManager with its layer prefabs; the layer of
/// a type is instantiated under the manager the first time it is asked for, and kept.
/// </summary>
public class LayersManager : MonoBehaviour
{
    public List<LayerBase> LayerPrefabs = new List<LayerBase>();

    // Every live layer instance, and the shown ones bottom first.
    private readonly List<LayerBase> _layers = new List<LayerBase>();
    private readonly List<LayerBase> _stack = new List<LayerBase>();

    private static LayersManager _instance;

    private static LayersManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LayersManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The live layer of type T, instantiated from its prefab the first time.
    /// </summary>
    public static T GetLayer<T>() where T : LayerBase
    {
        var manager = Instance;
        var layer = Find<T>(manager._layers);
        if (layer != null)
        {
            return layer;
        }
        var prefab = Find<T>(manager.LayerPrefabs);
        if (prefab == null)
        {
            Debug.LogError("LayersManager: no prefab for " + typeof(T).Name);
            return null;
        }
        return InstantiateFromPrefab(prefab);
    }

    /// <summary>
    /// A new hidden instance of the prefab under the manager.
    /// </summary>
    public static T InstantiateFromPrefab<T>(T prefab) where T : LayerBase
    {
        var manager = Instance;
        var layer = Instantiate(prefab);
        layer.transform.SetParent(manager.transform, false);
        layer.gameObject.SetActive(false);
        manager._layers.Add(layer);
        return layer;
    }

    public static T Push<T>() where T : LayerBase
    {
        var layer = GetLayer<T>();
        Push(layer);
        return layer;
    }

    /// <summary>
    /// Shows the layer on top; the one below is hidden unless it never hides. A layer already on
    /// the stack is moved to the top.
    /// </summary>
    public static void Push(LayerBase layer)
    {
        var stack = Instance._stack;
        stack.Remove(layer);
        if (stack.Count > 0)
        {
            var below = stack[stack.Count - 1];
            if (below != null && below.Visibility != VisibilityType.NeverHiding)
            {
                below.gameObject.SetActive(false);
            }
        }
        stack.Add(layer);
        layer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Brings the layer of type T to the top.
    /// </summary>
    public static T Top<T>() where T : LayerBase
    {
        return Push<T>();
    }

    /// <summary>
    /// Pops the shown layer of type T; nothing happens when none is shown.
    /// </summary>
    public static void Pop<T>() where T : LayerBase
    {
        var layer = Find<T>(Instance._stack);
        if (layer != null)
        {
            Pop(layer);
        }
    }

    /// <summary>
    /// Takes the layer off the stack and hides it; when it was on top, the one below is shown.
    /// </summary>
    public static void Pop(LayerBase layer)
    {
        var stack = Instance._stack;
        int index = stack.IndexOf(layer);
        if (index < 0)
        {
            return;
        }
        stack.RemoveAt(index);
        layer.gameObject.SetActive(false);
        if (index == stack.Count && index > 0 && stack[index - 1] != null)
        {
            stack[index - 1].gameObject.SetActive(true);
        }
    }

    public static void DestroyLayer(LayerBase layer)
    {
        var manager = Instance;
        manager._stack.Remove(layer);
        manager._layers.Remove(layer);
        Destroy(layer.gameObject);
    }

    // The last live layer of type T in the list.
    private static T Find<T>(List<LayerBase> layers) where T : LayerBase
    {
        for (int i = layers.Count - 1; i >= 0; i--)
        {
            var layer = layers[i] as T;
            if (layer != null)
            {
                return layer;
            }
        }
        return null;
    }
}
