/*
 * Base class for weapons that fire pooled projectiles. ConfirmAttack aims at the hit collider's
 * transform, or at end when nothing was hit. It asks FindVelocity for a launch velocity and spawns
 * the projectile at origin with the prefab's damageScale.
 */
using UnityEngine;

public class RangedWeapon : BasicWeapon {
	public BasicProjectile projectile;
	public Transform origin;

	protected virtual Vector2 FindVelocity(Vector2 target) {
		// Unless a subclass overrides this, projectiles spawn motionless.
		return Vector2.zero;
	}

	protected BasicProjectile ProduceProjectile(Vector2 vel) {
		return ProduceProjectile(vel, origin.position, projectile.damageScale);
	}

	protected virtual BasicProjectile ProduceProjectile(Vector2 vel, Vector3 pos, float scale) {
		BasicProjectile spawned = projectile.Spawn(pos);
		spawned.weaponSource = this;
		spawned.damageScale = scale;
		spawned.SetVelocity(vel);

		return spawned;
	}

	protected virtual Vector2 GetVelocity(RaycastHit2D targetData) {
		Vector2 vel;
		// Both a stored hit count and a valid hit are required; otherwise the end transform is the
		// aim point.
		if(hitCount > 0 && targetData) {
			Vector3 targetPos = targetData.collider.transform.position;
			vel = FindVelocity(targetPos);
		} else {
			vel = FindVelocity(end.position);
		}
		return vel;
	}

	protected override void ConfirmAttack () {
		ProduceProjectile(GetVelocity(hitData));
	}

	public override bool CanAttack {
		get {
			return cooldown <= 0 && (behavior.CheckAnimation("idle") || (canAttackOnAir && !behavior.motion.onGround));
		}
		protected set {
			base.CanAttack = value;
		}
	}
}
