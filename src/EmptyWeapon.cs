/*
 * Swings, sounds and cooldowns work as usual, but no damage is dealt.
 */
using UnityEngine;

public class EmptyWeapon : BasicWeapon {
    protected override void ConfirmAttack() {
    }
}
