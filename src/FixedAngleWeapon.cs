/*
 * Fires at a fixed launch angle mirrored for facing, ignoring the target: fixedAngle 30 facing
 * left gives 150 degrees, plus up to ±precision degrees of spread.
 */
using System;
using UnityEngine;

public class FixedAngleWeapon : RangedWeapon {

	public float fixedAngle;
	public float precision;

	protected override Vector2 FindVelocity(Vector2 target) {
		float angle = 0f;
		if(behavior.motion.direction == Motion.Direction.Left) {
			angle = 180 - fixedAngle;
		} else {
			angle = fixedAngle;
		}
		angle += UnityEngine.Random.Range(-precision, precision);
		angle *= Mathf.Deg2Rad;
		return new Vector2(Mathf.Cos(angle) * projectile.speed, Mathf.Sin(angle) * projectile.speed);
	}

	protected override Vector2 GetVelocity(RaycastHit2D targetData) {
		return FindVelocity(Vector2.zero);
	}

}
