/*
 * Gives a target a Slow, or restarts the one already on it instead of stacking another.
 */
using UnityEngine;

public class SlowAura : Aura {
	public float amount;
	public float duration;

	protected override void Apply(GameObject target) {
		foreach(var s in Slow.slows) {
			if(s.gameObject == target) {
				s.Reset();
				return;
			}
		}
		
		var slow = target.AddComponent<Slow>();
		slow.amount = amount;
		slow.duration = duration;
	}
}
