/*
 * On unequip, destroys the SlowAura component on the user if one is present.
 */
using UnityEngine;

public class RemoveSlowAura : IItemFunctionUnequip {

	public RemoveSlowAura()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		SlowAura sa = user.GetComponent<SlowAura>();
		if (sa != null) {
			GameObject.Destroy(sa);
		}
	}
}
