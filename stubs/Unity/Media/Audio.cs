// Stands in for UnityEngine's AudioSource, AudioClip and AudioType: nothing is heard; a source plays for its clip's length.
namespace UnityEngine
{
	public enum AudioType { MPEG = 13, OGGVORBIS = 14 }

	public class AudioClip : Object
	{
		private AudioClip() { }

		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		private float startTime = float.NaN;

		public AudioClip clip { get; set; }

		public bool isPlaying { get { return clip && Time.time - startTime < clip.length; } }

		public void Play()
		{
			startTime = Time.time;
		}

		public void Stop()
		{
			startTime = float.NaN;
		}
	}
}
