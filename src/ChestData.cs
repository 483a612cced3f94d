/*
 * Holds one chest row: its localized name and description, price, resource paths for its icon and
 * opening effect, and five weights read from weight_1 to weight_5.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestData {
	public int id;
	public SecureString storeId;
	public string name;
	public string desc;
	private string _iconString;
	private string _openChestEffectString;
	public SecureInt price;
	public float[] weights;

	public ChestData(Dictionary<string, object> data)
	{
		id = (int)data["id"];
		storeId = (string)data["store_id"];
		name = Localization.Get((string)data["name"]);
		desc = Localization.Get((string)data["desc"]);
		_iconString = (string)data["icon"];
		_openChestEffectString = (string)data["open_chest_effect"];
		price = (int)data["price"];
		// The integer weights are widened to floats. Open compares their running sum, starting at
		// index 0, with a roll in [0, 100) to choose the star.
		weights = new float[5] {(int)data["weight_1"], (int)data["weight_2"], (int)data["weight_3"], (int)data["weight_4"], (int)data["weight_5"]};
	}

	public string iconString {
		get {
			return _iconString;
		}
	}
	/// <summary>
	/// Goes through ResourceManager on every access, and ResourceManager serves a path it has
	/// already loaded from its cache.
	/// </summary>
	public Sprite icon {
		get {
			return ResourceManager.Load<Sprite>(_iconString);
		}
	}
	public GameObject openChestEffect {
		get {
			return ResourceManager.Load<GameObject>(_openChestEffectString);
		}
	}
}
