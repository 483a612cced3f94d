// One row of the world table; its stages have ids id*10 to id*10+9.
using System.Collections.Generic;
using UnityEngine;

public class World
{
	public int id;
	public string name;
	public StageType type;
	private string _icon, _iconBoss, _iconWide;

	public World(Dictionary<string, object> data)
	{
		// The casts expect id and type stored as int and the texts as strings. Any other type
		// throws InvalidCastException, and a missing key throws KeyNotFoundException.
		id = (int)data["id"];
		// The name is stored already localized, not as a key.
		name = Localization.Get((string)data["name"]);
		type = (StageType)(int)data["type"];
		_icon = (string)data["icon"];
		_iconBoss = (string)data["icon_boss"];
		_iconWide = (string)data["icon_wide"];
	}

	/// <summary>
	/// Each access loads the sprite through ResourceManager again; nothing is cached here.
	/// </summary>
	public Sprite icon { get { return ResourceManager.Load<Sprite>(_icon); } }
	public Sprite iconBoss { get { return ResourceManager.Load<Sprite>(_iconBoss); } }
	public Sprite iconWide { get { return ResourceManager.Load<Sprite>(_iconWide); } }
}
