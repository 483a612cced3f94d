// Stand-in for JSONObject (the JSON reader shipped with Soomla; see README.md).
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public float f;
	public bool b;

	/// <summary>
	/// maxDepth, storeExcessLevels and strict are ignored here, whereas the real JSONObject uses
	/// them while parsing.
	/// </summary>
	public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false) : this(Parse(str)) { }

	static JsonElement Parse(string s) { using (var d = JsonDocument.Parse(s)) return d.RootElement.Clone(); }

	JSONObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object: foreach (var p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); } break;
		case JsonValueKind.Array: foreach (var v in e.EnumerateArray()) list.Add(new JSONObject(v)); break;
		case JsonValueKind.Number: f = e.GetSingle(); break;
		case JsonValueKind.True: b = true; break;
		}
	}

	public JSONObject this[string key] { get { int i = keys.IndexOf(key); return i < 0 ? null : list[i]; } }
}
