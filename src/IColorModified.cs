using UnityEngine;

/// <summary>
/// Something whose colour a parent ColorModifier sets.
/// </summary>
public interface IColorModified
{
    Color Color { get; set; }
    Transform transform { get; }
}
