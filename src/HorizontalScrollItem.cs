/*
 * Scroll item whose position is its local x, with Distance measured from where it sat at Awake.
 */
using UnityEngine;


public class HorizontalScrollItem : ScrollItem
{
    void Awake()
    {
        // The start position has to be captured before anything moves the item, or Distance is
        // offset.
        this._startPosition = this.Position;
    }

    public override float Position
    {
        get { return base.transform.localPosition.x; }
        set
        {
            var localPos = this.transform.localPosition;
            this.transform.localPosition = new Vector3(value, localPos.y, localPos.z);
        }
    }

    public override float Distance
    {
        get
        {
            return Position - _startPosition;
        }
    }
}
