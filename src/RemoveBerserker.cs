/*
 * On unequip, destroys the Berserker component on the user if one is present.
 */
using UnityEngine;

public class RemoveBerserker : IItemFunctionUnequip {

	public RemoveBerserker()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		Berserker b = user.GetComponent<Berserker>();
		if (b != null) {
			GameObject.Destroy(b);
		}
	}
}
