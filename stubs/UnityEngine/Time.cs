// Stand-in for the engine's Time: game time advanced by the frame loop (Engine.Step).
namespace UnityEngine
{
	public static partial class Time
	{
		private static double _time;
		private static double _realtime;

		/// <summary>Seconds of the current frame (the value given to Engine.Step).</summary>
		public static float deltaTime { get; private set; }

		/// <summary>Seconds since the start; here the sum of the frame times, so runs repeat exactly.</summary>
		public static float realtimeSinceStartup
		{
			get { return (float)_realtime; }
		}

		internal static double Now
		{
			get { return _time; }
		}

		internal static void Advance(float seconds)
		{
			deltaTime = seconds;
			_time += seconds;
			_realtime += seconds;
		}

		internal static void Reset()
		{
			_time = 0;
			_realtime = 0;
			deltaTime = 0;
		}
	}
}
