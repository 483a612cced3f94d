using UnityEngine;

/// <summary>
/// Drops dropCount pickups at even health intervals as the boss loses health.
/// </summary>
public class BossHealthDrop : MonoBehaviour {

	public GameObject healthPickup;
	public int dropCount;

	private DefaultBehavior behavior;
	private int currentCount;

	void Start() {
		behavior = GetComponent<DefaultBehavior>();
		currentCount = 0;
	}

	void Update() {
		float percentage = behavior.target.CurrentHealth / behavior.target.MaxHealth;
		// With dropCount 3 the thresholds are 75%, 50% and 25%. Only one pickup drops per frame,
		// and none after the last.
		float threshold = 1 - (float) (currentCount + 1) / (float) (dropCount + 1);
		if (currentCount < dropCount && percentage <= threshold) {
			currentCount += 1;
			healthPickup.Spawn(transform.position);
		}
	}
	
}
