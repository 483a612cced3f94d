/*
 * When a hit leaves the target at zero health or less and the cooldown is over, revives every
 * Revivable child, restores health by healthScale, spawns an optional effect at the body's x and
 * throws nearby targets away; Update counts the cooldown down.
 */
using UnityEngine;

public class AutoReviver : MonoBehaviour {

	public float cooldown;
	public float healthScale;
	public GameObject effect;

	private DefaultBehavior behavior;
	private bool isReady;
	private float timer;

	void Start() {
		behavior = GetComponent<DefaultBehavior>();
		isReady = true;
		timer = 0;
	}

	void Update() {
		if (!isReady) {
			if (timer > 0) {
				timer -= Time.deltaTime;
			} else {
				// Readiness comes back one frame after the timer reaches zero or below.
				isReady = true;
			}
		}
	}
	
	void OnHit() {
		// A lethal hit during the cooldown is not revived here.
		if (behavior.target.CurrentHealth <= 0 && isReady) {
			Revive();
		}
	}

	void Revive() {
		Revivable revivable;
		foreach (var component in GetComponentsInChildren(typeof(Revivable))) {
			revivable = (Revivable) component;
			revivable.Revive();
		}

		behavior.target.UpdateHealth(healthScale);

		if (effect != null) {
			// The effect keeps its template's y and rotation; only x follows the revived body.
			GameObject spawned = effect.Spawn(effect.transform.position, effect.transform.rotation);
			Vector3 pos = spawned.transform.position;
			pos.x = behavior.GetPosition().x;
			spawned.transform.position = pos;
		}

		Collider2D[] hits = Physics2D.OverlapCircleAll(behavior.GetPosition(), 3, behavior.targetFilter.value);
		DefaultBehavior other;
		Vector2 force;

		foreach (Collider2D hit in hits) {
			other = hit.GetComponent<DefaultBehavior>();
			if (other != null) {
				// Pushes each nearby target 60 units horizontally away from this object and 5 up;
				// one at exactly the same x gets Mathf.Sign(0), which is 1, so it goes right.
				force = new Vector2(60 * Mathf.Sign(other.GetPosition().x - behavior.GetPosition().x), 5);
				other.motion.ForceThrow(force);
			}
		}

		isReady = false;
		timer = cooldown;
	}
}
