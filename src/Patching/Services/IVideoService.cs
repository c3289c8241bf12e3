using System;

namespace Assets.Scripts.Patching.Services
{
	/// <summary>
	/// Plays the game's movies for VideoManager.
	/// </summary>
	public interface IVideoService
	{
		void Initialize();

		/// <summary>
		/// Plays the movie and, once it ends, calls onManagerComplete and then onComplete.
		/// </summary>
		void PlayVideo(string name, bool allowSkip, Action onManagerComplete, Action onComplete);

		/// <summary>
		/// Ends the movie without calling onComplete; onManagerComplete is called when notifyManager is set.
		/// </summary>
		void Stop(bool notifyManager);
	}
}
