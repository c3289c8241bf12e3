// Stand-in for the engine (UnityEngine): Vector2's in-place Scale, which Glyphs.Glyph calls.
namespace UnityEngine
{
    public partial struct Vector2
    {
        public void Scale(Vector2 scale)
        {
            x *= scale.x;
            y *= scale.y;
        }
    }
}
