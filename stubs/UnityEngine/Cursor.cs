// Stand-in for the engine's Cursor: visibility, and the cursor image set last (recorded).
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

		/// <summary>Recorded by SetCursor.</summary>
		public static Texture2D CurrentTexture { get; private set; }
		public static Vector2 CurrentHotspot { get; private set; }
		public static CursorMode CurrentMode { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			CurrentTexture = texture;
			CurrentHotspot = hotspot;
			CurrentMode = cursorMode;
		}

		internal static void Reset()
		{
			visible = true;
			SetCursor(null, default(Vector2), CursorMode.Auto);
		}
	}
}
