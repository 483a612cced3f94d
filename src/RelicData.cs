/*
 * Holds one relic row and turns it into assets and text. The store id is relic_ followed by the
 * id, and the star count is appended to both the asset path and the description key.
 */
using System.Collections.Generic;
using UnityEngine;

public class RelicData {
	public const string PREFIX = "relic_";
	public int id;
	public string storeId;
	public string name;
	public string description;
	private string _iconString;
	private string _relicString;

	public RelicData(Dictionary<string, object> data)
	{
		id = (int)data["id"];
		// Example: id 7 gives the store id relic_7.
		storeId = PREFIX + id;
		name = Localization.Get((string)data["name"]);
		// This stays a raw localization key, unlike name. GetDescription localizes it per star,
		// for example key.2 for two stars.
		description = (string)data["description"];
		_iconString = (string)data["icon"];
		_relicString = (string)data["relic"];
	}
	public string iconString {
		get {
			return _iconString;
		}
	}
	public Sprite icon {
		get {
			return ResourceManager.Load<Sprite>(_iconString);
		}
	}
	public BasicRelic GetRelic(int star = 1)
	{
		// The resource path is the relic string with the star number appended, so star 3 loads
		// that path plus 3.
		return ResourceManager.Load<BasicRelic>(_relicString + star);
	}
	public string GetDescription(int star)
	{
		return Localization.Get(description + "." + star);
	}
}
