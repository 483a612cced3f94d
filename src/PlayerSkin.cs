/*
 * Skin record built from a row dictionary, with a store id prefixed by "characterSkin_" and a
 * localized mission text whose "<value>" token is replaced by the goal. Its animator override is
 * loaded from resources on each access.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerSkin
{
	public const string PREFIX = "characterSkin_";

	public int id;
	public string storeId;
	public int charID;
	public string name;
	public string effectName;
	public int price;
	private string _animatorString;
	public int unlockID;
	public bool unlockStatus;
	public string missionDesc;

	public PlayerSkin(Dictionary<string, object> data)
	{
		id = (int)data["id"];
		storeId = PREFIX + id.ToString();
		charID = (int)data["character_id"];
		name = (string)data["name"];
		effectName = (string)data["effect_name"];
		price = (int)data["price"];
		_animatorString = (string)data["animator"];
		unlockID = (int)data["unlock_id"];
		unlockStatus = Convert.ToBoolean(data["status"]);
		missionDesc = Localization.Get((string)data["mission_desc"]).Replace("<value>", Convert.ToString(data["goal"]));
	}

	public AnimatorOverrideController animator
	{
		get { return ResourceManager.Load<AnimatorOverrideController>(_animatorString); }
	}

	public bool boughtStatus
	{
		get
		{
			int balance = Store.GetBalance(storeId);
			// Reading this grants the skin when it is unlocked but not yet owned, so the getter
			// changes the store balance and then reports true.
			if (unlockStatus && balance == 0)
			{
				// Ids divisible by 10 pass false for notify; all other ids pass true.
				bool notify = id % 10 != 0;
				Store.Give(storeId, 1, notify);
				return true;
			}
			return balance > 0;
		}
	}
}
