/*
 * On unequip, removes the gravity source registered for the user's transform.
 */
using UnityEngine;

public class RemoveGravitySource : IItemFunctionUnequip {

	public RemoveGravitySource()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		GravitySource.RemoveGravitySource(user.transform);
	}
}
