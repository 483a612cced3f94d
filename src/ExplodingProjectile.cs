/*
 * Turns a projectile hit into an explosion that damages everything in a radius, with damage
 * shrinking or growing toward the rim. OnHit replaces the base damage call: it spawns the effect,
 * shakes the camera, invokes onExplode and then scales damage for each collider in range by its
 * distance. Layer rules decide whether the firing object and its own layer are hit at all.
 */
using UnityEngine;

public class ExplodingProjectile : BasicProjectile {
    public GameObject explosionEffect;
    public bool followDamageScale;

    public float radius = 1f;
    public float shakeMagnitude = 0.125f;
    public float scale = 1f;
    public float centerScale = 1f;
    public float rimScale;

    public bool constantDamage;
    public bool simpleDistance = true; ///< calculate distance using horizontal distance only (disable Y)

    /// <summary>
    /// Difference between rim and center damage scale, set once in Awake from the inspector values.
    /// </summary>
    float scaleDiff;

    Collider2D[] explosionTargets;

    public bool friendlyFire;
    public bool includeSelf;

    public LayerMask skipLayer;

    public System.Action<Vector3> onExplode;

    protected override void Awake() {
        base.Awake();

        scaleDiff = rimScale - centerScale;

        explosionTargets = new Collider2D[50];
    }

    protected override void OnHit(GameObject o) {
        if(explosionEffect) {
            GameObject effect = explosionEffect.Spawn(transform.position);
            if(followDamageScale) {
                effect.transform.localScale = new Vector3(scale, scale, 1);
            } else {
                effect.transform.localScale = Vector3.one;
            }
        }
        // Shake strength grows with scale, so a scale of 2 doubles it.
        GameCamera.Instance.Shake(new Vector2(1, 1) * shakeMagnitude * scale, 0.3f, 0f, false); //ooooooooo

        if(onExplode != null) {
            onExplode(transform.position);
        }

        if(weaponSource != null) {
            // No layer mask is given, so colliders on every layer are collected, up to the 50-slot
            // buffer.
            int count = Physics2D.OverlapCircleNonAlloc(transform.position, radius * scale, explosionTargets);
            for(int i=0; i<count; i++) {
                GameObject e = explosionTargets[i].collider2D.gameObject;

                float distance = 0;

                if(simpleDistance) { ///< calculate distance using horizontal distance only (disable Y)
                    Vector3 pos = e.transform.position;
                    distance = Mathf.Abs(pos.x - transform.position.x);
                }
                else {
                    distance = (e.transform.position - transform.position).magnitude;
                }

                // Distance is mapped onto 0 to 1 across the scaled radius, e.g. radius 1 and scale
                // 2 put a target 1 away at 0.5.
                float compensation = constantDamage? 0 : Mathf.Clamp(distance / (radius*scale), 0, 1);
                // With centerScale 1 and rimScale 0.5, that 0.5 gives 1 + 0.5 * (-0.5) = 0.75 of
                // the projectile's damageScale.
                float damageScale = centerScale + compensation * scaleDiff;

                if((1 << e.layer & skipLayer.value) == 0) { ///< okay listen here
                    // The firing object takes damage only with includeSelf, objects on its layer
                    // only with friendlyFire, and all others always.
                    if(e == weaponSource.gameObject) {
                        if(includeSelf) weaponSource.ApplyDamage(e, e.transform.position, this.damageScale * damageScale, transform.position);
                    }
                    else if(e.layer == weaponSource.gameObject.layer) {
                        if(friendlyFire) weaponSource.ApplyDamage(e, e.transform.position, this.damageScale * damageScale, transform.position);
                    }
                    else weaponSource.ApplyDamage(e, e.transform.position, this.damageScale * damageScale, transform.position);
                }
            }
        }
    }
}
