// Stand-in for the engine's Handheld (phone features): vibration and full-screen movies are
// recorded and return at once.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		CancelOnInput,
		Hidden
	}

	public static partial class Handheld
	{
		/// <summary>Recorded calls.</summary>
		public static int VibrateCount { get; private set; }
		public static readonly List<string> PlayedMovies = new List<string>();

		public static void Vibrate()
		{
			VibrateCount++;
		}

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			PlayedMovies.Add(path);
			return true;
		}

		internal static void Reset()
		{
			VibrateCount = 0;
			PlayedMovies.Clear();
		}
	}
}
