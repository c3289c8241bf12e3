using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects at GameSettings.SoundVolume, one AudioSource per sound playing
/// at the same time; a source that has finished is used again.
/// </summary>
public class AudioManager : BaseManager<AudioManager>
{
	private readonly List<AudioSource> _sources = new List<AudioSource>();

	public static void PlaySound(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}

		var source = Instance.GetFreeSource();
		source.clip = clip;
		source.volume = GameSettings.SoundVolume;
		source.Play();
	}

	public static void StopSound(AudioClip clip)
	{
		foreach (var source in Instance._sources)
		{
			if (source.clip == clip && source.isPlaying)
			{
				source.Stop();
			}
		}
	}

	private AudioSource GetFreeSource()
	{
		foreach (var source in _sources)
		{
			if (!source.isPlaying)
			{
				return source;
			}
		}

		var added = gameObject.AddComponent<AudioSource>();
		_sources.Add(added);
		return added;
	}
}
