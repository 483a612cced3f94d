/*
 * Drives a 2D projectile that turns to face its flight direction and damages what it touches
 * through the weapon that fired it. Trigger and collision contacts both go to ProcessTarget, which
 * filters the object, plays the hit sound, calls the overridable OnHit and then recycles the
 * projectile when destroyOnHit is set. In multi-hit mode each struck object is remembered so it is
 * hit once, and the projectile recycles after travelling multiHitRange beyond its first hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasicProjectile : MonoBehaviour {
    public LayerMask filter;

    public bool canHitSelf;
    public float speed;

    public BasicWeapon weaponSource;

    /// <summary>
    /// Objects already struck; entries are added only in multi-hit mode.
    /// </summary>
    List<GameObject> hitList;

    public bool multiHit;
    public float multiHitRange;
    /// <summary>
    /// Position at the first hit in multi-hit mode; null until then.
    /// </summary>
    Vector3? firstHitPos;

    public float damageScale = 1;

    public bool destroyOnHit = true;

    public AudioClip hitSound;

    protected virtual void Awake() {
        hitList = new List<GameObject>();
    }

    void Update() {
        Vector2 v = rigidbody2D.velocity;
        // The heading comes from the velocity, e.g. v = (0, 1) gives atan2 = 90 degrees, so the
        // sprite's right side points up.
        float z = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;

        Quaternion q = Quaternion.identity;
        q.eulerAngles = new Vector3(0f, 0f, z);

        transform.rotation = q;
    }

    void FixedUpdate() {
        if(multiHit && firstHitPos != null) {
            // Squared lengths are compared, so no square root is taken; a range of 3 recycles once
            // the squared distance reaches 9.
            float qDistance = (transform.position - firstHitPos.Value).sqrMagnitude;
            if(qDistance >= multiHitRange * multiHitRange) {
                gameObject.Recycle();
            }
        }
    }

    protected virtual void OnHit(GameObject o) {
        if(weaponSource != null) {
            weaponSource.ApplyDamage(o, transform.position, damageScale);
        }
    }

    bool IsCorrectTarget(GameObject o) {
        // The firing object is skipped unless canHitSelf is set.
        if(weaponSource != null && !canHitSelf && weaponSource.gameObject == o)
            return false;

        // Turns the layer index into its mask bit, e.g. layer 8 becomes 256, for the test against
        // filter.
        int layer = 1 << o.layer;

        if(hitList.Contains(o)) return false;

        return (filter.value & layer) != 0;
    }

    void ProcessTarget(GameObject target) {
        if(IsCorrectTarget(target)) {
            if(hitSound) hitSound.PlayOneShot(false);

            OnHit(target);
                
            if(multiHit) {
                if(firstHitPos == null) {
                    // Only the first hit sets the origin, so the range is measured from there and
                    // not from each later hit.
                    firstHitPos = transform.position;
                }

                hitList.Add(target);
            }

            if(destroyOnHit) {
                gameObject.Recycle();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        ProcessTarget(col.gameObject);
    }

    void OnCollisionEnter2D(Collision2D col) {
        ProcessTarget(col.gameObject);
    }

    public void SetVelocity(Vector2 v) {
        rigidbody2D.velocity = v;
    }
}
