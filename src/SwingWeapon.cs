/*
 * A weapon whose ConfirmAttack toggles a swing. The first call starts it, and while it lasts
 * FixedUpdate casts a line from swingStart to swingEnd on every physics step and damages what it
 * crosses. The second call ends it with a sound and a camera shake. Hits on the weapon's own
 * object need includeSelf, and same-layer hits need friendlyFire.
 */
using UnityEngine;

public class SwingWeapon : BasicWeapon {

	public Transform swingStart;
	public Transform swingEnd;

	public AudioClip explodeSound;

	public float shakeAmount;
	public Vector2 shakeVector;
	public float shakeDuration;

	public bool friendlyFire;
	public bool includeSelf;

	private bool isSwinging;

	protected RaycastHit2D[] multipleHits;

	protected override void Awake () {
		base.Awake ();

		// Each cast records at most 50 hits, and any beyond that are dropped.
		multipleHits = new RaycastHit2D[50];
	}

	protected override void Update () {
		if (behavior.target.IsDead) {
			return;
		}
		if (CanAttack) {
			if (autoAttack) {
				AutoAttack();
			}
		}
		else {
			// This replaces the base Update; the cooldown counts down only while CanAttack is
			// false.
			cooldown -= Time.deltaTime;
		}
	}

	private void FixedUpdate () {
		if(isSwinging) {
			Swing();
		}
	}

	protected override void ConfirmAttack () {
		if (isSwinging) {
			if (explodeSound) {
				explodeSound.PlayOneShot();
			}

			GameCamera.Instance.Shake(shakeVector * shakeAmount, shakeDuration);

			isSwinging = false;
		} else {
			isSwinging = true;
		}
	}

	private void Swing () {
		// No layer mask is passed, so the cast checks all layers and the owner and allies are
		// sorted out below.
		int multipleHitCount = Physics2D.LinecastNonAlloc(swingStart.position, swingEnd.position, multipleHits);
		if(multipleHitCount > 0) {
			for(int i = 0; i < multipleHitCount; i++) {
				if(multipleHits[i].collider.gameObject == gameObject) {
					if(includeSelf) {
						ApplyDamage(multipleHits[i].collider.gameObject, multipleHits[i].point);
					}
				} else if(multipleHits[i].collider.gameObject.layer == gameObject.layer) {
					if(friendlyFire) {
						ApplyDamage(multipleHits[i].collider.gameObject, multipleHits[i].point);
					}
				} else {
					ApplyDamage(multipleHits[i].collider.gameObject, multipleHits[i].point);
				}
			}
		}
	}
}
