// Stand-in for the engine (UnityEngine): a sprite asset; only its name is kept.
namespace UnityEngine
{
    public partial class Sprite : Object
    {
    }
}
