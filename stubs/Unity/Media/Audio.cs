// Stands in for UnityEngine's AudioSource, AudioClip and AudioType: nothing is heard; a source plays for its clip's length;
// a downloaded WAV file gives a clip of its length.
using System;
using System.Text;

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

		// What WWW.GetAudioClip does with a finished download's bytes: a WAV file is read, its "fmt "
		// chunk giving the channels and frequency and its "data" chunk the samples; others give null.
		public static AudioClip Create(string name, byte[] data)
		{
			int channels = 0, frequency = 0, bytesPerFrame = 0;
			bool wave = data.Length >= 12 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE";
			// Each chunk: a 4-byte id, a 4-byte little-endian size, the body padded to an even length.
			for (int at = 12; wave && at + 8 <= data.Length; at += 8 + ((BitConverter.ToInt32(data, at + 4) + 1) & ~1))
			{
				string chunk = Encoding.ASCII.GetString(data, at, 4);
				if (chunk == "fmt ")
				{
					channels = BitConverter.ToInt16(data, at + 10);
					frequency = BitConverter.ToInt32(data, at + 12);
					bytesPerFrame = BitConverter.ToInt16(data, at + 20);
				}
				else if (chunk == "data" && bytesPerFrame > 0)
					return Create(name, BitConverter.ToInt32(data, at + 4) / bytesPerFrame, channels, frequency, false);
			}
			Debug.LogError("Error: Cannot create an audio clip from " + name);
			return null;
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
