// Stand-in for the engine's Screen: the size and full-screen flag, set by the host.
namespace UnityEngine
{
	public static partial class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			SetResolution(1920, 1080, false);
		}
	}
}
