/*
 * On equip, starts a normal fever through Coroutiner after delay seconds; a delay of zero or less
 * does nothing.
 */
using UnityEngine;

public class GiveFever : IItemFunctionEquip {
	public float delay;
	public GiveFever()
	{
		
	}
	public void OnEquip(DefaultBehavior user)
	{
		if (delay > 0) {
			Coroutiner.WaitAndDo(delay, ForceFever);
		}
	}
	void ForceFever()
	{
		FeverManager.Instance.InitiateNormalFever();
	}
}
