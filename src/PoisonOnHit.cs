/*
 * Poisons whatever the owner's weapon hits, adding a fresh Poison component on each OnAttack
 * message with this component's effect, strength and duration.
 */
using UnityEngine;

public class PoisonOnHit : MonoBehaviour {
    public GameObject poisonEffect;
    public float strength;
    public float duration;

    DefaultBehavior behavior;

    void Start() {
        behavior = GetComponent<DefaultBehavior>();
    }

    void OnAttack(BasicWeapon.Hit hit) {
        // A new Poison is added on every hit, so repeated hits put several on the same target.
        Poison poison = hit.target.gameObject.AddComponent<Poison>();
        poison.poisonEffect = this.poisonEffect;
        poison.strength = this.strength;
        poison.duration = this.duration;
        // The owner is stored as the poison's source.
        poison.source = behavior;
    }
}
