/*
 * On unequip, destroys the StaticField component on the user if one is present.
 */
using UnityEngine;

public class RemoveStaticField : IItemFunctionUnequip {

	public RemoveStaticField()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		StaticField sf = user.GetComponent<StaticField>();
		if (sf != null) {
			GameObject.Destroy(sf);
		}
	}
}
