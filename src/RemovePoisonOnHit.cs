/*
 * On unequip, destroys the PoisonOnHit component on the user if one is present.
 */
using UnityEngine;

public class RemovePoisonOnHit : IItemFunctionUnequip {

	public RemovePoisonOnHit()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		PoisonOnHit poh = user.GetComponent<PoisonOnHit>();
		if (poh != null) {
			GameObject.Destroy(poh);
		}
	}
}
