/*
 * On pickup, records amount (default 1) of the item identified by storeId through RecordMonitor.
 */
using UnityEngine;

public class VirtualItemPickUp : PickUp {
	public string storeId;
	public int amount = 1;

	protected override void OnPickUp (GameObject o)
	{
		RecordMonitor.AddItem (storeId, amount);
	}
}
