// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener; they report what was played (see README.md).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public sealed class AudioSource : Behaviour
	{
		[System.NonSerialized] double started = double.NegativeInfinity;
		bool paused;
		// Every clip this source started, in order (Play and PlayOneShot).
		public readonly List<AudioClip> played = new List<AudioClip>();
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get { return isPlaying ? (float)(Time.ut - started) : 0f; } set { started = Time.ut - value; } }
		public bool isPlaying
		{
			get { return !paused && clip != null && isActiveAndEnabled && (loop ? !double.IsNegativeInfinity(started) : Time.ut < started + clip.length / Mathf.Max(pitch, 0.01f)); }
		}
		public void Play() { Play(0UL); }
		public void Play(ulong delay) { if (clip == null) return; started = Time.ut; paused = false; played.Add(clip); }
		public void PlayDelayed(float delay) { Play(); started += delay; }
		public void PlayOneShot(AudioClip clip) { if (clip != null) played.Add(clip); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
		public void Stop() { started = double.NegativeInfinity; paused = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		internal override void LiveChanged() { if (live && playOnAwake) Play(); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { if (clip != null) AudioListener.played.Add(clip); }
	}

	public sealed class AudioListener : Behaviour
	{
		// Clips played without a source (PlayClipAtPoint).
		public static readonly List<AudioClip> played = new List<AudioClip>();
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object { }
	public class AudioMixerGroup : Object { }
}
