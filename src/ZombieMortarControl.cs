// The mortar zombie's mind: it shells players in its weapon's range like any zombie, but backs away from one that comes
// nearer than safeDistance (FleetingZombieChecker keeps it on the stage).
using UnityEngine;

public class ZombieMortarControl : GenericZombieControl {
	public float safeDistance = 2f;

	protected override void Decide() {
		DefaultBehavior p = chasedPlayer;
		if (zombie.ready && p != null && !zombie.weapon.isAttacking
			&& Mathf.Abs(p.GetPosition().x - zombie.GetPosition().x) < safeDistance) {
			FleePlayer();
		} else {
			base.Decide();
		}
	}
}
