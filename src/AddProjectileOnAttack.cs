/*
 * Equipping adds a ProjectileOnAttack component to the user's GameObject and copies over the
 * probability, projectile prefab, damage scale, flat damage and the flag choosing between them.
 */
using UnityEngine;

public class AddProjectileOnAttack : IItemFunctionEquip {
	public int probability;
	public BasicProjectile projectile;

	public float damageScale;
	public float flatDamage;
	public bool useFlatDamage;

	#region IItemFunctionEquip implementation
	public void OnEquip (DefaultBehavior user)
	{
		ProjectileOnAttack projOnAtk = user.gameObject.AddComponent<ProjectileOnAttack> ();
		projOnAtk.probability = probability;
		projOnAtk.projectile = projectile;
		projOnAtk.damageScale = damageScale;
		projOnAtk.flatDamage = flatDamage;
		projOnAtk.useFlatDamage = useFlatDamage;
	}
	#endregion
}
