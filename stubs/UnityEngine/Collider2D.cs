// Stand-in for the engine (UnityEngine): a 2D collider. The plain collider has no area; shaped
// colliders (BoxCollider2D) say which world points they hold.
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        /// <summary>The world-space box around the collider (z from the transform, no depth).</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>Whether the world point lies on the collider; what Physics2D tests.</summary>
        internal virtual bool Holds(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }
}
