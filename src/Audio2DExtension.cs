using UnityEngine;

// Plays clips through Audio2D. A one-shot varies its pitch a little unless randomPitch is false
// (voices, jingles, UI sounds); an array plays one clip picked at random.
public static class Audio2DExtension {
	public static AudioSource PlayOneShot(this AudioClip clip, bool randomPitch = true) {
		return Audio2D.Instance.PlayOneShot(clip, randomPitch ? Random.Range(0.9f, 1.1f) : 1f);
	}

	public static AudioSource Play(this AudioClip clip) {
		return Audio2D.Instance.Play(clip);
	}

	public static void Stop(this AudioClip clip) {
		Audio2D.Instance.Stop(clip);
	}

	static AudioClip Pick(AudioClip[] clips) {
		return clips[Random.Range(0, clips.Length)];
	}

	public static AudioSource PlayOneShot(this AudioClip[] clips, bool randomPitch = true) {
		return clips.Length == 0 ? null : Pick(clips).PlayOneShot(randomPitch);
	}

	public static AudioSource Play(this AudioClip[] clips) {
		return clips.Length == 0 ? null : Pick(clips).Play();
	}

	public static AudioSource[] PlayAll(this AudioClip[] clips) {
		var result = new AudioSource[clips.Length];
		for (int i = 0; i < clips.Length; i++) result[i] = clips[i].Play();
		return result;
	}

	public static AudioSource[] PlayAllOneShot(this AudioClip[] clips, bool randomPitch = true) {
		var result = new AudioSource[clips.Length];
		for (int i = 0; i < clips.Length; i++) result[i] = clips[i].PlayOneShot(randomPitch);
		return result;
	}
}
