// Stand-in for the engine (UnityEngine): an axis-aligned 2D rectangle given by its corner (x, y)
// and its size.
using System.Globalization;

namespace UnityEngine
{
    public partial struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        /// <summary>Setting the centre moves the rectangle and keeps its size.</summary>
        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }

        public float xMin { get { return System.Math.Min(x, x + width); } }
        public float yMin { get { return System.Math.Min(y, y + height); } }
        public float xMax { get { return System.Math.Max(x, x + width); } }
        public float yMax { get { return System.Math.Max(y, y + height); } }

        /// <summary>The lower edges are inside, the upper edges outside.</summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
