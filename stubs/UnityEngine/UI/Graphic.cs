// Stand-in for the engine (UnityEngine.UI): the base of UI elements that show something; they keep
// their colour and layout rectangle, nothing is drawn.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : MonoBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }
}
