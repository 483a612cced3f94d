/*
 * Shakes the camera on every ApplyDamage call when onlyWhenHit is false, and otherwise only when
 * the base damage succeeds.
 */
using UnityEngine;

public class ShakingWeapon : BasicWeapon {

	public float shakeAmount;
	public Vector2 shakeVector;
	public float shakeDuration;

	public bool onlyWhenHit;

	public override bool ApplyDamage(GameObject o, Vector2 hitPos, float scale, Vector3 sourcePos) {
		bool result = base.ApplyDamage(o, hitPos, scale, sourcePos);

		if(result || !onlyWhenHit) {
			GameCamera.Instance.Shake(shakeVector * shakeAmount, shakeDuration);
		}

		return result;
	}

}
