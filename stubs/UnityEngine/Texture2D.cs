// Stand-in for the engine (UnityEngine): a texture asset; only its size is kept, no pixels.
namespace UnityEngine
{
    public partial class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }
}
