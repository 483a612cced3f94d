/*
 * Weapon whose confirmed attack is an explosion along explodeStart–explodeEnd. It always plays the
 * sound and shakes the camera, then damages what the line crosses. It skips the Empty layer and
 * treats itself and same-layer objects according to the self and friendly-fire settings.
 */
using UnityEngine;

public class ExplodingWeapon : BasicWeapon {
    protected RaycastHit2D[] multipleHits;
    public Transform explodeStart;
    public Transform explodeEnd;
    public AudioClip explodeSound;
    public float shakeAmount;
    public Vector2 shakeVector;
    public float shakeDuration;
    public bool friendlyFire;
    public float friendlyFireScale = 1f;
    public bool includeSelf;
    public float selfFireScale = 1f;

    // Use this for initialization
    protected override void Awake () {
        base.Awake();
        // increase the length to sense more enemies at once
        multipleHits = new RaycastHit2D[50];
    }

    protected override void ConfirmAttack() {
		// No layer mask, so every layer is caught, up to 50 hits; this local count leaves the
		// inherited hitCount and HaveTarget unchanged.
		int hitCount = Physics2D.LinecastNonAlloc(explodeStart.position, explodeEnd.position, multipleHits);
        if (explodeSound) {
            explodeSound.PlayOneShot();
        }
        GameCamera.Instance.Shake(shakeVector * shakeAmount, shakeDuration);
        if (hitCount > 0) {
            for (int i = 0; i < hitCount; i++) {
                if (multipleHits[i].collider.gameObject.layer == LayerMask.NameToLayer("Empty")) {
                    continue;
                }
                // Self is checked before layer, so the owner never falls into the friendly-fire
                // branch.
                if (multipleHits[i].collider.gameObject == gameObject) {
                    if (includeSelf) {
                        ApplyDamage(multipleHits[i].collider.gameObject, multipleHits[i].point, selfFireScale);
                    }
                }
                else if (multipleHits[i].collider.gameObject.layer == gameObject.layer) {
                    if (friendlyFire) {
                        ApplyDamage(multipleHits[i].collider.gameObject, multipleHits[i].point, friendlyFireScale);
                    }
                }
                else {
                    // Objects on other layers take full damage at scale 1.
                    ApplyDamage(multipleHits[i].collider.gameObject, multipleHits[i].point);
                }
            }
        }
    }
}
