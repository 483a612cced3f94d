/*
 * On unequip, destroys the AutoReviver component on the user if one is present.
 */
using UnityEngine;

public class RemoveAutoReviver : IItemFunctionUnequip {

	public RemoveAutoReviver()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		AutoReviver ar = user.GetComponent<AutoReviver>();
		if (ar != null) {
			GameObject.Destroy(ar);
		}
	}
}
