using UnityEngine;

/// <summary>
/// An item of a scrolled list: its Position along the scroll axis and the Distance it has moved
/// from its start.
/// </summary>
public abstract class ScrollItem : MonoBehaviour
{
    protected float _startPosition;

    public virtual float Position { get; set; }

    public abstract float Distance { get; }
}
