// Stands in for Unity's audio: AudioSource keeps its clip and settings; no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public bool loop { get; set; }

		/// <summary>
		/// Nothing plays, so a source is never heard playing.
		/// </summary>
		public bool isPlaying
		{
			get { return false; }
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
		}
	}
}
