using UnityEngine;

/// <summary>
/// A screen that LayersManager shows on its stack. Visibility tells whether the layer stays shown
/// when another one is pushed over it.
/// </summary>
public class LayerBase : MonoBehaviour
{
    public virtual VisibilityType Visibility { get { return VisibilityType.Default; } }

    public virtual BordersType NeedBorders { get { return BordersType.NoMatter; } }

    public virtual HidingType Hiding { get { return HidingType.Default; } }
}
