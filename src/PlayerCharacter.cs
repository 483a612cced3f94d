/*
 * Data record for a playable character, built from a row dictionary. It keeps resource paths and
 * loads icons, prefab and tutorial through ResourceManager on each access, and builds its Upgrade
 * once, lazily. Ownership is read from the store under a "character_"-prefixed id. Spawn
 * instantiates the prefab and points its PlayerBehavior back at this record.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCharacter
{
	public const string PREFIX = "character_";
	
	public int id;
	public string storeId;
	public string name;
	public int price;

	private string _iconString;
	private string _wideIconString;
	private string _skillIconString;

	private string _upgradeString;
	private Upgrade _upgrade;

	private string _prefabString;

	private string _tutorialString;

	public float baseTime;
	public float growthTime;
	public float addTime;

	// Read by CharacterManager's table-wide loader (CharacterManager.CharacterTable.cs).
	public int maxHealth;
	public float movementRatio;
	public BasicWeapon defaultWeapon;
	public int better;
	public int worse;
	public BaseStat stat = new BaseStat();
	public string description;
	public string skillDescription;

	public class BaseStat
	{
		public int atk, block, mtn, act;
		public float criRate, eff;
	}

	public PlayerCharacter() { }

	public PlayerCharacter(Dictionary<string, object> data)
	{
		// Each cast unboxes, so every value must already be of the exact type; an int boxed as a
		// long would throw. The timing values arrive as ints and are stored as floats.
		id = (int)data["id"];
		// E.g. id 3 gives the store id "character_3".
		storeId = PREFIX + id.ToString();
		name = (string)data["name"];
		price = (int)data["price"];
		_iconString = (string)data["icon"];
		_wideIconString = (string)data["wide_icon"];
		_skillIconString = (string)data["skill_icon"];
		_upgradeString = (string)data["bundle"];
		_prefabString = (string)data["prefab"];
		_tutorialString = (string)data["tutorial"];
		baseTime = (int)data["base_time"];
		growthTime = (int)data["growth_time"];
		addTime = (int)data["add_time"];
	}

	public string iconString { get { return _iconString; } }

	/// <summary>
	/// Loaded on every access; nothing is cached.
	/// </summary>
	public Sprite icon { get { return ResourceManager.Load<Sprite>(_iconString); } }
	public Sprite wideIcon { get { return ResourceManager.Load<Sprite>(_wideIconString); } }
	public Sprite skillIcon { get { return ResourceManager.Load<Sprite>(_skillIconString); } }
		
	public Upgrade upgrade
	{
		get
		{
			// Created on first access and reused afterward.
			if (_upgrade == null)
				_upgrade = new Upgrade(this, ResourceManager.Load<UpgradeBundle>(_upgradeString)); 
			return _upgrade;
		}
	}

	public string prefabString { get { return _prefabString; } }
	public GameObject prefab { get { return ResourceManager.Load<GameObject>(_prefabString); } }

	public GameObject tutorial { get { return ResourceManager.Load<GameObject>(_tutorialString); } }

	public bool boughtStatus { get { return Store.GetBalance(storeId) > 0; } }

	public bool remoteStatus
	{
		get
		{
			// Character 0 is always available.
			if (id == 0)
				return true;
			return CharacterManager.GetRemoteStatus(id);
		}
	}

	public GameObject Spawn(Vector3 pos)
	{
		GameObject g = prefab.Spawn(pos);
		PlayerBehavior pb = g.GetComponent<PlayerBehavior>();
		// The spawned instance gets its data here, and the upgrade methods read it through pcData.
		pb.pcData = this;
		return g;
	}

	public GameObject Spawn()
	{
		return Spawn(Vector3.zero);
	}
}
