/*
 * Heals the owner by a fixed amount each time its weapon reports a hit through the OnAttack
 * message, with an optional effect spawned above it.
 */
using UnityEngine;

public class LifeOnHit : MonoBehaviour {
    public float amount;
    public Vector3 offset = new Vector3(0, 0.5f, 0);
    public GameObject effect;

    DefaultBehavior behavior;

    void Start() {
        behavior = GetComponent<DefaultBehavior>();
    }

    void OnAttack(BasicWeapon.Hit hit) {
        behavior.target.Heal(amount);

        if(effect) {
            // The effect appears offset from the behavior's position, by default half a unit up.
            effect.Spawn(behavior.GetPosition() + offset);
        }
    }
}
