/*
 * Defines shop entries built from one database row. The subclasses differ only in the prefix that
 * forms storeId, and BundlePack adds an expire field.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public abstract class StoreItem {
	public readonly int id;
	public readonly string storeId;
	public readonly string pid;
	public readonly string name;
	public readonly string description;
	public readonly string icon;
	public readonly SecureInt value;
	public readonly float price;
	public readonly string price_string;

	public StoreItem(Dictionary<string, object> data) 
	{
		id = (int)data["id"];
		// PREFIX is virtual, so this call in the base constructor already uses the subclass
		// override. A CurrencyPack with id 3 gets "currPack_3".
		storeId = PREFIX + id.ToString();
		pid = (string)data["pid"];
		name = Localization.Get((string)data["name"]);
		description = Localization.Get((string)data["description"]);
		icon = (string)data["icon"];
		value = (SecureInt)(int)data["value"];
		price = (float)Convert.ToDouble(data["price"]);
		price_string = (string)data["price_string"];

		// The placeholder is replaced after localization, so a value of 500 turns "<value>" in the
		// translated text into "500".
		description = description.Replace("<value>", value.ToString());
	}

	public virtual string PREFIX { get { return string.Empty; } }
}

public class CurrencyPack : StoreItem
{
	public const string _PREFIX = "currPack_";

	public CurrencyPack(Dictionary<string, object> data) : base(data) { }

	public override string PREFIX { get { return _PREFIX; } }
}

public class BundlePack : StoreItem
{
	public const string _PREFIX = "bundPack_";

	/// <summary>
	/// The constructor never sets expire, so it stays 0 until assigned.
	/// </summary>
	public long expire;

	public BundlePack(Dictionary<string, object> data) : base(data) { }

	public override string PREFIX { get { return _PREFIX; } }
}
