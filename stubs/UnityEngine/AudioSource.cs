// Stand-in for the engine's AudioSource: plays nothing, records what it was asked to play.
namespace UnityEngine
{
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
