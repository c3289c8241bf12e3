/*
 * Gives a parallax item a random width between MinSize and MaxSize on wake and on each recycle,
 * and stretches its sprite's x scale to match.
 */
using UnityEngine;

public class HouseAperture : ParallaxItem
{
    public float MinSize;
    public float MaxSize;
    public Transform Sprite;

    private void Awake()
    {
        Recalculate();
    }

    public override void Recalculate()
    {
        Size = Random.Range(MinSize, MaxSize);
        Sprite.localScale = new Vector3((Size + 2.56f) / 0.32f, 1, 1);
    }
}
