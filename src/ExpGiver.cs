/*
 * Adds amount experience through RecordMonitor on death, on destroy, or both if both flags are
 * set.
 */
using UnityEngine;

public class ExpGiver : MonoBehaviour {

	public bool onDead;
	public bool onDestroy;
	public int amount;

	void OnDead() {
		if (onDead) {
			RecordMonitor.AddExp(amount);
		}
	}

	void OnDestroy() {
		if (onDestroy) {
			RecordMonitor.AddExp(amount);
		}
	}
}
