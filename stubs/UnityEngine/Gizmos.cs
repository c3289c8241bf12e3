// Stand-in for the engine (UnityEngine): editor gizmos; nothing is drawn.
namespace UnityEngine
{
    public static partial class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
