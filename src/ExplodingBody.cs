/*
 * Makes an object burst after it takes enough damage, striking everything in a radius through its
 * own weapon. Damage from each OnHit message is added up, and once the total reaches
 * damageThreshold the nearby colliders are collected, each one is damaged, the effect is spawned
 * and the total goes back to zero.
 */
using UnityEngine;

public class ExplodingBody : MonoBehaviour
{
    public LayerMask filter;

    public float radius = 1f;

    public float damageThreshold;
    public float damage;

    public Vector3 effectScale = Vector3.one;
    public GameObject effect;

    public int maxTarget = 50;

    Collider2D[] colliders;

    DefaultBehavior behavior;
    float dmgSum;

    void Awake() {
        // The buffer is sized once here, so maxTarget caps how many colliders one burst can reach.
        colliders = new Collider2D[maxTarget];
        behavior = GetComponent<DefaultBehavior>();
        dmgSum = 0f;
    }

    void OnHit(Targetable.Hit hit) {
        dmgSum += hit.damage;
        // Any extra damage past the threshold is dropped, e.g. a threshold of 50 with hits of 30
        // and 30 bursts at 60 and restarts from 0.
        if(dmgSum >= damageThreshold) {
            int count = Physics2D.OverlapCircleNonAlloc(transform.position, radius, colliders, filter.value);

            if(count > 0) {
                for(int i=0; i<count; i++) {
                    GameObject o = colliders[i].gameObject;

                    /// true if damage is pre-defined, pass weight value as param
                    if(damage > 0f)
                        behavior.weapon.ApplyDamage(o, o.transform.position, damage / this.behavior.stat.modified.damage);
                    else
                        behavior.weapon.ApplyDamage(o, o.transform.position);
                }
            }

            if(effect) {
                GameObject o = effect.Spawn(transform.position);
                o.transform.localScale = effectScale;
            }

            dmgSum = 0f;
        }
    }
}
