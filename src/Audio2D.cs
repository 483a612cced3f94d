/*
 * Keeps one persistent Audio2D. Instance creates it on first use. Awake destroys any later copy
 * and keeps the first one across scene loads. Effects go through FreeSource, which reuses an idle
 * source or adds a new one, so the pool only grows to the largest number of sounds playing at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

// Music and sound effects without position: one looping source for the background music
// (bgm: 0 menu, 1 stage, 2 boss, 3 boss killed) and reused sources for effects.
public class Audio2D : MonoBehaviour {
	public AudioClip[] bgm;

	static Audio2D _instance;
	AudioSource music;
	readonly List<AudioSource> sources = new List<AudioSource>();

	public static Audio2D Instance {
		get {
			if (_instance == null) _instance = new GameObject("Audio2D").AddComponent<Audio2D>();
			return _instance;
		}
	}

	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		music = gameObject.AddComponent<AudioSource>();
		music.loop = true;
	}

	public void PlayBGM(int index) {
		// With no array, or an index past its end, the clip becomes null, so the Play below plays
		// nothing.
		music.clip = bgm != null && index < bgm.Length ? bgm[index] : null;
		music.Play();
	}

	/// <summary>
	/// PauseBGM stops rather than pauses, so this restarts the current clip from its beginning.
	/// </summary>
	public void PlayBGM() {
		if (!music.isPlaying) music.Play();
	}

	public void PauseBGM() {
		music.Stop();
	}

	AudioSource FreeSource() {
		foreach (var s in sources) if (!s.isPlaying) return s;
		var source = gameObject.AddComponent<AudioSource>();
		sources.Add(source);
		return source;
	}

	public AudioSource Play(AudioClip clip) {
		var s = FreeSource();
		// A reused source may still carry a pitch set by PlayOneShot, so it is reset to normal
		// here.
		s.pitch = 1f;
		s.clip = clip;
		s.Play();
		return s;
	}

	public AudioSource PlayOneShot(AudioClip clip, float pitch) {
		if (clip == null) return null;
		var s = FreeSource();
		s.pitch = pitch;
		s.PlayOneShot(clip);
		return s;
	}

	/// <summary>
	/// Matches sources by their clip field, which Play sets and PlayOneShot leaves as it was.
	/// </summary>
	public void Stop(AudioClip clip) {
		foreach (var s in sources) if (s.clip == clip) s.Stop();
	}
}
