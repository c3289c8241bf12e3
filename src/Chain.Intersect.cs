using UnityEngine;

/// <summary>
/// The geometry half of Chain: whether a swipe crosses a segment of the chain.
/// </summary>
public partial class Chain
{
    /// <summary>
    /// Whether segment a1-a2 crosses segment b1-b2 in the xy plane (ends included); crossPoint
    /// gets the crossing. Parallel segments never cross.
    /// </summary>
    private static bool SegmentIntersect(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2, ref Vector3 crossPoint)
    {
        var d1 = a2 - a1;
        var d2 = b2 - b1;
        var e = b1 - a1;
        var denominator = d1.x * d2.y - d1.y * d2.x;
        if (denominator == 0)
            return false;

        var t = (e.x * d2.y - e.y * d2.x) / denominator;
        var u = (e.x * d1.y - e.y * d1.x) / denominator;
        if (t < 0 || t > 1 || u < 0 || u > 1)
            return false;

        crossPoint = a1 + d1 * t;
        return true;
    }
}
