/*
 * On unequip, destroys the LifeOnHit component on the user if one is present.
 */
using UnityEngine;

public class RemoveLifeOnHit : IItemFunctionUnequip {

	public RemoveLifeOnHit()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		LifeOnHit loh = user.GetComponent<LifeOnHit>();
		if (loh != null) {
			GameObject.Destroy(loh);
		}
	}
}
