// Stand-in for the engine (UnityEngine.UI): a UI text keeps its string and settings; the font's
// plain metrics let the game measure it. Nothing is drawn.
namespace UnityEngine.UI
{
    public partial class Text : MaskableGraphic
    {
        private string _text = string.Empty;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public FontStyle fontStyle { get; set; }

        public float lineSpacing { get; set; } = 1f;

        public bool supportRichText { get; set; } = true;

        public TextAnchor alignment { get; set; }

        public HorizontalWrapMode horizontalOverflow { get; set; }

        public VerticalWrapMode verticalOverflow { get; set; }
    }
}
