using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Freezes its object while paused: the other behaviours on it are disabled, animators stop and
// the rigidbody holds still. PauseObject/ResumeObject act on every Pausable but those with
// ignoreThis set.
public class Pausable : MonoBehaviour {
	static readonly List<Pausable> all = new List<Pausable>();
	static bool pausedAll;

	public bool ignoreThis { get; set; }

	bool paused;
	readonly List<Behaviour> disabled = new List<Behaviour>();
	readonly List<Animator> animators = new List<Animator>();
	readonly List<float> speeds = new List<float>();
	Vector2 velocity;
	bool wasKinematic;

	void Awake() { all.Add(this); }
	void OnDestroy() { all.Remove(this); }

	public void Pause() {
		if (paused) return;
		paused = true;
		foreach (var b in GetComponents<MonoBehaviour>())
			if (b != this && b.enabled) {
				b.enabled = false;
				disabled.Add(b);
			}
		foreach (var a in GetComponentsInChildren<Animator>()) {
			animators.Add(a);
			speeds.Add(a.speed);
			a.speed = 0;
		}
		var body = GetComponent<Rigidbody2D>();
		if (body != null) {
			velocity = body.velocity;
			wasKinematic = body.isKinematic;
			body.velocity = Vector2.zero;
			body.isKinematic = true;
		}
	}

	public void Resume() {
		if (!paused) return;
		paused = false;
		foreach (var b in disabled) if (b != null) b.enabled = true;
		for (int i = 0; i < animators.Count; i++) if (animators[i] != null) animators[i].speed = speeds[i];
		disabled.Clear();
		animators.Clear();
		speeds.Clear();
		var body = GetComponent<Rigidbody2D>();
		if (body != null) {
			body.isKinematic = wasKinematic;
			body.velocity = velocity;
		}
	}

	public static void PauseObject() {
		pausedAll = true;
		foreach (var p in all.ToArray()) if (!p.ignoreThis) p.Pause();
	}

	public static void ResumeObject() {
		pausedAll = false;
		foreach (var p in all.ToArray()) if (!p.ignoreThis) p.Resume();
	}

	// Waits the given scaled seconds, not counting time while this object is paused.
	public IEnumerator WaitForSeconds(float seconds) {
		while (seconds > 0) {
			yield return null;
			if (!paused) seconds -= Time.deltaTime;
		}
	}

	// Waits the given scaled seconds, not counting time while PauseObject holds.
	public static IEnumerator PausedWaitForSeconds(float seconds) {
		while (seconds > 0) {
			yield return null;
			if (!pausedAll) seconds -= Time.deltaTime;
		}
	}
}
