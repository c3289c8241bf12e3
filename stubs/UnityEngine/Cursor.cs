// Stand-in for the engine's Cursor: the mouse pointer's visibility and image, kept for the host and
// tests to read; nothing is drawn.
namespace UnityEngine
{
	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	public static partial class Cursor
	{
		public static bool visible { get; set; } = true;

		/// <summary>The image last set (a record for the host and tests; not an engine member).</summary>
		public static Texture2D Texture { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Texture = texture;
		}

		internal static void Reset()
		{
			visible = true;
			Texture = null;
		}
	}
}
