using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Patching.Services
{
	/// <summary>
	/// Plays movies through the device's full screen player. The device holds the game while the
	/// movie plays, so the game's next frame comes after its end.
	/// </summary>
	public class MobileVideoService : IVideoService
	{
		private MonoBehaviour _runner;
		private Coroutine _playing;
		private Action _onManagerComplete;

		public void Initialize()
		{
			// The device's player needs no preparation.
		}

		public void PlayVideo(string name, bool allowSkip, Action onManagerComplete, Action onComplete)
		{
			Stop(false);

			// Localised movies are stored under their name with the language suffix.
			var movie = VideoManager.GetMovieData(name);
			string realName = movie != null ? movie.GetRealName() : name;

			_onManagerComplete = onManagerComplete;
			Handheld.PlayFullScreenMovie(realName + ".mp4", Color.black,
				allowSkip ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden);
			_runner = VideoManager.Instance;
			_playing = _runner.StartCoroutine(WaitRoutine(onComplete));
		}

		public void Stop(bool notifyManager)
		{
			if (_playing == null)
			{
				return;
			}

			if (_runner != null)
			{
				_runner.StopCoroutine(_playing);
			}
			_playing = null;

			if (notifyManager && _onManagerComplete != null)
			{
				_onManagerComplete();
			}
		}

		private IEnumerator WaitRoutine(Action onComplete)
		{
			yield return null;

			_playing = null;

			if (_onManagerComplete != null)
			{
				_onManagerComplete();
			}

			if (onComplete != null)
			{
				onComplete();
			}
		}
	}
}
