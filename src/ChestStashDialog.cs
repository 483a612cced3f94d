// The chest stash (MenuHub.ViewChestInventory): one button a chest held in the inventory, with its count; a tap opens one
// through the chest's Open, as buying does, and the list and the hub's stash marker follow.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChestStashDialog : BaseMenu
{
	public UIGrid grid;
	public GameObject template;

	readonly Dictionary<GameObject, ChestData> chestMap = new Dictionary<GameObject, ChestData>();

	public override void Enter(Action callback = null, params object[] o)
	{
		UpdateList();
		Enter(callback);
	}

	void UpdateList()
	{
		foreach (GameObject btn in chestMap.Keys)
			btn.Recycle();
		chestMap.Clear();
		foreach (ChestData chest in RelicManager.chests)
		{
			int count = Store.GetBalance(chest.storeId);
			if (count <= 0) continue;
			GameObject btn = template.Spawn(grid.transform.position);
			btn.transform.parent = grid.transform;
			btn.name = "chest" + chest.id.ToString("00");
			btn.transform.Find("Icon").GetComponent<UI2DSprite>().sprite2D = chest.icon;
			btn.transform.Find("Name").GetComponent<UILabel>().text = chest.name;
			btn.transform.Find("Count").GetComponent<UILabel>().text = count.ToString();
			chestMap.Add(btn, chest);
		}
		grid.Reposition();
	}

	public void OpenChest(GameObject sender)
	{
		if (RelicManager.isInventoryFull)
		{
			UIController.Instance.ShowMessage(Localization.Get("dialog.title.RelicFull"), Localization.Get("dialog.message.RelicFull"));
			return;
		}
		chestMap[sender].Open(true);
		UIController.Instance.CheckAvailableStash();
		UpdateList();
	}
}
