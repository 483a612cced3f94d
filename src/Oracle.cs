/*
 * Oracle player character: Attack passes a melee flag from its FireBallWeapon to the animator, and
 * the upgrade methods turn four upgrade slots into stats. Slot 0 becomes a health modifier, slot 1
 * a damage modifier, slot 2 the fireball's dot value and slot 3 the power skill's base damage.
 * Each slot's bonus is then applied. UpdateUpgrade reads the character's current upgrade, while
 * SetUpgrade reads the bundle at a given level.
 */
using UnityEngine;

public class Oracle : PlayerBehavior
{
	private StatModifier healthModifier;
	private StatModifier damageModifier;

	public override void Attack()
	{
		base.Attack();
		animator.SetBool("isMelee", ((FireBallWeapon)weapon).isMelee);
	}

	public override void UpdateUpgrade()
	{
		// Old modifiers are removed before new ones are added, so repeated calls replace them
		// instead of stacking.
		stat.RemoveModifier(healthModifier);
		stat.RemoveModifier(damageModifier);
		healthModifier = new StatModifier
		{
			amount = pcData.upgrade.GetUpgrade(0),
			stat = StatModifier.Stat.Health,
			func = StatModifier.Func.Rep,
			priority = -1
		};
		damageModifier = new StatModifier
		{
			amount = pcData.upgrade.GetUpgrade(1),
			stat = StatModifier.Stat.Damage,
			func = StatModifier.Func.Rep,
			priority = -1
		};
		stat.AddModifier(healthModifier);
		stat.AddModifier(damageModifier);
		((FireBallWeapon)weapon).dot = pcData.upgrade.GetUpgrade(2);
		powerSkill.baseDamage = pcData.upgrade.GetUpgrade(3);
		pcData.upgrade.ApplyBonus(0, this);
		pcData.upgrade.ApplyBonus(1, this);
		pcData.upgrade.ApplyBonus(2, this);
		pcData.upgrade.ApplyBonus(3, this);
	}

	public override void SetUpgrade(int level)
	{
		// Same steps as UpdateUpgrade, but every value comes from the bundle at the given level.
		stat.RemoveModifier(healthModifier);
		stat.RemoveModifier(damageModifier);
		healthModifier = new StatModifier
		{
			amount = pcData.upgrade.bundle.GetUpgrade(0, level),
			stat = StatModifier.Stat.Health,
			func = StatModifier.Func.Rep,
			priority = -1
		};
		damageModifier = new StatModifier
		{
			amount = pcData.upgrade.bundle.GetUpgrade(1, level),
			stat = StatModifier.Stat.Damage,
			func = StatModifier.Func.Rep,
			priority = -1
		};
		stat.AddModifier(healthModifier);
		stat.AddModifier(damageModifier);
		((FireBallWeapon)weapon).dot = pcData.upgrade.bundle.GetUpgrade(2, level);
		powerSkill.baseDamage = pcData.upgrade.bundle.GetUpgrade(3, level);
		pcData.upgrade.bundle.ApplyBonus(0, level, this);
		pcData.upgrade.bundle.ApplyBonus(1, level, this);
		pcData.upgrade.bundle.ApplyBonus(2, level, this);
		pcData.upgrade.bundle.ApplyBonus(3, level, this);
	}
}
