/*
 * On unequip, destroys the ChainLightning component on the user if one is present.
 */
using UnityEngine;

public class RemoveChainLightning : IItemFunctionUnequip {

	public RemoveChainLightning()
	{

	}
	public void OnUnequip(DefaultBehavior user)
	{
		ChainLightning cl = user.GetComponent<ChainLightning>();
		if (cl != null) {
			GameObject.Destroy(cl);
		}
	}
}
