// Stand-in for the engine (UnityEngine): Vector3's in-place Scale, which ElixirMinigame calls.
namespace UnityEngine
{
    public partial struct Vector3
    {
        public void Scale(Vector3 scale)
        {
            x *= scale.x;
            y *= scale.y;
            z *= scale.z;
        }
    }
}
