/*
 * Loads collectible records from the collectibles table and serves them from a static cache keyed
 * by id. The first call to GetAll or Get runs the query once and builds one Collectible per row.
 * Later calls reuse that same dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class Collectible
{
	public const string PREFIX = "collectible_";

	public int id;
	public string storeId;
	public string name;
	public string description;
	private string _iconString;

	public Collectible(Dictionary<string, object> data)
	{
		id = (int)data["id"];
		// storeId is PREFIX followed by the numeric id, so id 7 becomes "collectible_7".
		storeId = PREFIX + id.ToString();
		name = (string)data["name"];
		description = (string)data["description"];
		_iconString = (string)data["icon"];
	}

	public string iconString { get { return _iconString; } }
	public Sprite icon { get { return ResourceManager.Load<Sprite>(_iconString); } }

	#region STATIC_MEMBER
	private static Dictionary<int, Collectible> _collectibles;
	private static Dictionary<int, Collectible> collectibles
	{
		get
		{
			if (_collectibles == null)
			{
				List<Dictionary<string, object>> data = SQLite.ExecuteQuery("SELECT * FROM collectibles", true);
				_collectibles = new Dictionary<int, Collectible>();
				foreach (Dictionary<string, object> record in data)
				{
					Collectible collectible = new Collectible(record);
					// Dictionary.Add throws if two rows share an id, and that exception would
					// abort the cache build.
					_collectibles.Add(collectible.id, collectible);
				}
			}
			return _collectibles;
		}
	}

	public static Dictionary<int, Collectible> GetAll()
	{
		return collectibles;
	}

	public static Collectible Get(int id)
	{
		Collectible collectible;
		// An unknown id leaves the out value at its default, so Get returns null.
		collectibles.TryGetValue(id, out collectible);
		return collectible;
	}
	#endregion
}
