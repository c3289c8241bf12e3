// Stand-in for the engine (UnityEngine): a renderer only keeps its settings; nothing is drawn.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int sortingOrder { get; set; }
    }
}
