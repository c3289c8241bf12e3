// Stand-in for the engine (UnityEngine.UI): a UI image keeps its sprite and tint; nothing is drawn.
namespace UnityEngine.UI
{
    public partial class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}
