// A hazard on the ground for a while (Oracle's wall of fire, the Lich King's pool of darkness): every interval it calls
// trapFunction on each object of the filter layers inside its colliders, and after duration it goes away.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Trap : MonoBehaviour {
	public LayerMask filter;
	public float interval = 0.5f;

	// Both are set by whoever spawns the trap, after the spawn.
	public float duration;
	public Action<GameObject> trapFunction;

	float elapsed;
	float tick;

	void OnEnable() {
		elapsed = 0f;
		tick = 0f;
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed >= duration) {
			gameObject.Recycle();
			return;
		}

		// The first tick comes on the first frame, so whatever stands there when it appears is hit at once.
		tick -= Time.deltaTime;
		if (tick > 0) return;
		tick = interval;

		// Each object is hit once a tick, however many of its colliders are inside; a collider with a
		// rigidbody stands for the object of that rigidbody.
		var hit = new HashSet<GameObject>();
		foreach (Collider2D area in GetComponentsInChildren<Collider2D>()) {
			Bounds b = area.bounds;
			foreach (Collider2D c in Physics2D.OverlapAreaAll(b.min, b.max, filter)) {
				Rigidbody2D body = c.attachedRigidbody;
				GameObject o = body != null ? body.gameObject : c.gameObject;
				if (hit.Add(o) && trapFunction != null) trapFunction(o);
			}
		}
	}
}
