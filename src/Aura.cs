/*
 * Every tick seconds, gathers colliders on the filter layers within radius of this object and
 * passes each one's GameObject to Apply, which subclasses override; the base Apply does nothing.
 */
using UnityEngine;

public class Aura : MonoBehaviour {

	public LayerMask filter;
	public float radius = 1;
	public float tick = 0.5f;
	public int maxTarget = 50;

	private float _tick;
	private Collider2D[] colliders;

	protected virtual void Awake() {
		// The buffer is sized once here, so at most maxTarget colliders are handled per tick and
		// later changes to maxTarget have no effect.
		colliders = new Collider2D[maxTarget];
	}

	void Update() {
		// _tick starts at zero, so the first Update applies at once.
		if (_tick > 0) {
			_tick -= Time.deltaTime;
		} else {
			Apply();
			_tick = tick;
		}
	}

	void Apply() {
		int count = Physics2D.OverlapCircleNonAlloc(transform.position, radius, colliders, filter.value);
		if (count > 0) {	// There are enemies in the circle
			for (int i = 0; i < count; i++) {
				Apply(colliders[i].gameObject);
			}
		}
	}

	protected virtual void Apply(GameObject target) {}
	
}
