/*
 * Describes an item by its centre, the local x position, and its width Size; LeftPoint and
 * RightPoint read or set that centre through the half-width, e.g. Size 4 at Position 10 gives
 * edges 8 and 12.
 */
using UnityEngine;

public class ParallaxItem : MonoBehaviour
{
    public float Size;

    public float Position
    {
        get { return transform.localPosition.x; }
        set
        {
            var p = transform.localPosition;
            transform.localPosition = new Vector3(value, p.y, p.z);
        }
    }

    public float LeftPoint
    {
        get { return Position - Size / 2; }
        set { Position = value + Size / 2; }
    }

    public float RightPoint
    {
        get { return Position + Size / 2; }
        set { Position = value - Size / 2; }
    }

    public virtual void Recalculate()
    {
    }
}
