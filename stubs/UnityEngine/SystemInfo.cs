// Stand-in for the engine's SystemInfo: plain values describing the device, settable by the host.
namespace UnityEngine
{
	public enum DeviceType
	{
		/// <summary>
		/// Desktop is 0 here; in Unity it is 3, after Unknown, Handheld and Console.
		/// </summary>
		Desktop
	}

	public static partial class SystemInfo
	{
		public static bool supportsVibration { get; set; }
		public static DeviceType deviceType { get; set; }
		public static string deviceModel { get; set; }
		public static string operatingSystem { get; set; }
		public static string processorType { get; set; }
		public static int processorCount { get; set; }
		public static int processorFrequency { get; set; }
		public static int systemMemorySize { get; set; }
		public static Rendering.GraphicsDeviceType graphicsDeviceType { get; set; }
		public static int graphicsMemorySize { get; set; }

		static SystemInfo()
		{
			Reset();
		}

		internal static void Reset()
		{
			supportsVibration = false;
			deviceType = DeviceType.Desktop;
			deviceModel = "Stand-in PC";
			operatingSystem = System.Environment.OSVersion.ToString();
			processorType = "Stand-in CPU";
			processorCount = System.Environment.ProcessorCount;
			processorFrequency = 2000;
			systemMemorySize = 8192;
			graphicsDeviceType = Rendering.GraphicsDeviceType.Null;
			graphicsMemorySize = 1024;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType
	{
		Null
	}
}
