/*
 * Lobs projectiles onto the target's x using the high arc of range = v²·sin(2θ)/g, with gravity
 * multiplied by the projectile's gravityScale, plus ±precision degrees of spread.
 */
using System;
using UnityEngine;

public class MortarWeapon : RangedWeapon {
	public float precision;

	protected override Vector2 FindVelocity(Vector2 target) {
		float gravity = Physics2D.gravity.y * projectile.rigidbody2D.gravityScale;
		float x = -gravity * (target.x - transform.position.x) / (projectile.speed * projectile.speed);
		float angle = 0f;
		// Out of reach, it uses 45 or 135 degrees, the longest throw each way.
		if(x > 1) {
			angle = 1 * 45 * Mathf.Deg2Rad;
		} else if(x < -1) {
			angle = 3 * 45 * Mathf.Deg2Rad;
		} else {
			angle = 90 * Mathf.Deg2Rad - Mathf.Asin(x) * 0.5f;
		}
		angle += UnityEngine.Random.Range(-precision, precision) * Mathf.Deg2Rad;

		return new Vector2(Mathf.Cos(angle) * projectile.speed, Mathf.Sin(angle) * projectile.speed);
	}

}
