using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game menu. It also keeps the objects that may refuse story clicks.
/// </summary>
public class IngameMenuLayer : LayerBase
{
    public Toggle ExitToggle;

    private static readonly List<IFungusInputAllower> _allowObjects = new List<IFungusInputAllower>();

    /// <summary>
    /// False while any registered object refuses; destroyed objects are dropped.
    /// </summary>
    public static bool IsClickAllowed
    {
        get
        {
            _allowObjects.RemoveAll(o => o is Object && (Object)o == null);
            foreach (var allower in _allowObjects)
            {
                if (!allower.IsClickAllowed)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public static void AddAllowObject(IFungusInputAllower allower)
    {
        if (!_allowObjects.Contains(allower))
        {
            _allowObjects.Add(allower);
        }
    }
}
