/*
 * On unequip, finds a component on the user by the type name in componentName and destroys it if
 * one is found.
 */
using UnityEngine;

public class RemoveComponent : IItemFunctionUnequip {
	public string componentName;

	public RemoveComponent()
	{

	}

	public void OnUnequip(DefaultBehavior user)
	{
		Component comp = user.GetComponent(componentName);
		if (comp != null) {
			GameObject.Destroy(comp);
		}
	}
}
