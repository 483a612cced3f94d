/*
 * Damages the colliders inside the box whose corners are start and end, not only those along a
 * line. At most maxHit colliders are caught per check, and each is hit at the center of its
 * bounds.
 */
using UnityEngine;

public class AreaWeapon : BasicWeapon {
    protected Collider2D[] hitColliders;

    protected override void Awake() {
        base.Awake();
        hitColliders = new Collider2D[maxHit];
    }

    protected override void ConfirmAttack() {
		if (FindTarget()) {
            for (int i = 0; i < hitCount; i++) {
                var hit = hitColliders[i];
                ApplyDamage(hit.gameObject, hit.bounds.center);
            }
		}
    }
	
	public override bool FindTarget(int layerMask) {
		hitCount = Physics2D.OverlapAreaNonAlloc(start.position, end.position, hitColliders, layerMask);
		return HaveTarget;
	}
}
