/*
 * On unequip, destroys the StunOnHit component on the user if one is present.
 */
using UnityEngine;

public class RemoveStunOnHit : IItemFunctionUnequip {

	public RemoveStunOnHit()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		StunOnHit soh = user.GetComponent<StunOnHit>();
		if (soh != null) {
			GameObject.Destroy(soh);
		}
	}
}
