// Stand-in for the engine (UnityEngine): a sprite renderer keeps its tint; nothing is drawn.
namespace UnityEngine
{
    public partial class SpriteRenderer : Renderer
    {
        private Color _color = Color.white;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }
}
