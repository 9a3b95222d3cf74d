// Stand-in for Unity's UnityEngine API: AudioClip, AudioSource, AudioListener (they hold values; nothing sounds).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		float playStart = -1f;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time, minDistance = 1f, maxDistance = 500f, panStereo, spatialBlend;
		public int priority = 128;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, bypassEffects;
		public bool isPlaying => playStart >= 0 && (loop || Time.time < playStart + (clip != null ? clip.length : 0f));
		public void Play() => playStart = Time.time;
		/// <summary>
		/// Unlike Unity, the delay argument is ignored.
		/// </summary>
		public void Play(ulong delay) => playStart = Time.time;
		public void PlayDelayed(float delay) => playStart = Time.time + delay;
		/// <summary>
		/// PlayOneShot does nothing here and leaves isPlaying unchanged, unlike Unity, which plays
		/// the clip.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() => playStart = -1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
