// Stand-in for the Unity engine: AudioSource and AudioClip; they report what was played (see README.md).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		[System.NonSerialized] double started = double.NegativeInfinity;
		// Every clip this source started, in order (Play and PlayOneShot).
		public readonly List<AudioClip> played = new List<AudioClip>();
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying
		{
			get { return clip != null && isActiveAndEnabled && (loop ? !double.IsNegativeInfinity(started) : Time.ut < started + clip.length / Mathf.Max(pitch, 0.01f)); }
		}
		public void Play() { if (clip == null) return; started = Time.ut; played.Add(clip); }
		public void PlayOneShot(AudioClip clip) { if (clip != null) played.Add(clip); }
		public void Stop() { started = double.NegativeInfinity; }
		internal override void LiveChanged() { if (live && playOnAwake) Play(); }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object { }
}
