using UnityEngine;

/// <summary>
/// Something whose alpha factors a parent AlphaModifier sets; the effective alpha is
/// Alpha * AlphaMaster.
/// </summary>
public interface IAlphaModified
{
    float Alpha { get; set; }
    float AlphaMaster { get; set; }
    Transform transform { get; }
}
