// Stand-in for the Unity engine: audio sources that play blank clips for the clip's length.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public AudioRolloffMode rolloffMode;
		[NonSerialized] bool playing;
		[NonSerialized] float startTime;

		public void Play()
		{
			playing = clip != null;
			startTime = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }

		// Playing until the clip's length has passed, unless it loops.
		public bool isPlaying
		{
			get { return playing && (loop || Time.realtimeSinceStartup - startTime < clip.length); }
		}
	}
}
