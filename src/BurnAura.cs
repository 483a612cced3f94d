/*
 * An aura whose tick burns each target in range through the owner's weapon, cast to
 * FireBallWeapon.
 */
using UnityEngine;

public class BurnAura : Aura {

	private DefaultBehavior behavior;

	protected override void Awake() {
		base.Awake();
		behavior = GetComponent<DefaultBehavior>();
	}

	protected override void Apply(GameObject target) {
		((FireBallWeapon) behavior.weapon).Burn(target);
	}

}
