// Stand-in for the engine (UnityEngine): a box collider of the given size around offset, both in
// the object's local space, turned and scaled with its transform.
namespace UnityEngine
{
    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public Vector2 offset { get; set; }

        /// <summary>
        /// There is no edgeRadius here, so the box is never rounded out; in Unity a positive
        /// edgeRadius widens it on every side.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                var m = transform.localToWorldMatrix;
                var h = size / 2f;
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue), hi = new Vector3(float.MinValue, float.MinValue);
                for (var i = 0; i < 4; i++)
                {
                    var corner = m.MultiplyPoint3x4(offset + new Vector2(i % 2 == 0 ? -h.x : h.x, i < 2 ? -h.y : h.y));
                    lo = new Vector3(Mathf.Min(lo.x, corner.x), Mathf.Min(lo.y, corner.y));
                    hi = new Vector3(Mathf.Max(hi.x, corner.x), Mathf.Max(hi.y, corner.y));
                }
                var center = (lo + hi) / 2f;
                center.z = transform.position.z;
                return new Bounds(center, hi - lo);
            }
        }

        internal override bool Holds(Vector2 point)
        {
            Vector2 local = transform.localToWorldMatrix.inverse.MultiplyPoint3x4(new Vector3(point.x, point.y, transform.position.z));
            var d = local - offset;
            return Mathf.Abs(d.x) <= size.x / 2f + 1e-5f && Mathf.Abs(d.y) <= size.y / 2f + 1e-5f;
        }
    }
}
