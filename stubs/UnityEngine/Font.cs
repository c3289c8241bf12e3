// Stand-in for the engine (UnityEngine): a font with plain metrics, every character as wide as
// half the font size (rounded up), so text measuring and wrapping can be worked out.
namespace UnityEngine
{
    public partial class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = new CharacterInfo { index = ch, size = size, style = style, advance = (size + 1) / 2 };
            return true;
        }
    }

    public partial struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;

        /// <summary>Horizontal distance to the next character, in pixels.</summary>
        public int advance;
    }

    public enum FontStyle
    {
        Normal
    }
}
