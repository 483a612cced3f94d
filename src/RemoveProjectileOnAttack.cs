/*
 * On unequip, destroys the ProjectileOnAttack component on the user if the user has one.
 */
using UnityEngine;

public class RemoveProjectileOnAttack : IItemFunctionUnequip {

	public RemoveProjectileOnAttack()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		ProjectileOnAttack poa = user.GetComponent<ProjectileOnAttack>();
		if (poa != null) {
			GameObject.Destroy(poa);
		}
	}
}
