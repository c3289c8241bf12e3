// Stand-in for the engine (UnityEngine): the text layout settings that UI text keeps.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft
    }

    public enum HorizontalWrapMode
    {
        Wrap
    }

    public enum VerticalWrapMode
    {
        Truncate
    }
}
