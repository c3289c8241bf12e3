// Stand-in for the engine (UnityEngine): 2D physics queries over the enabled colliders of active
// objects, and the gravity that Rigidbody2D applies.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>
        /// The colliders that hold the origin. Only a zero direction (a point query, as the game uses)
        /// is supported; the ray is not traced along other directions.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.enabled && collider.gameObject.activeInHierarchy && collider.Holds(origin))
                {
                    hits.Add(new RaycastHit2D(collider, origin));
                }
            }
            return hits.ToArray();
        }
    }

    public partial struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point)
        {
            this.collider = collider;
            this.point = point;
        }

        public Collider2D collider { get; private set; }

        public Vector2 point { get; private set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }
}
