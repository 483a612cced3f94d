// Stand-in for Facebook.MiniJSON (the JSON helper shipped with the Facebook SDK) (see README.md).
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { using (var d = JsonDocument.Parse(json)) return Read(d.RootElement); }
			catch (JsonException) { return null; }
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object: var o = new Dictionary<string, object>(); foreach (var p in e.EnumerateObject()) o[p.Name] = Read(p.Value); return o;
			case JsonValueKind.Array: var l = new List<object>(); foreach (var v in e.EnumerateArray()) l.Add(Read(v)); return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: long n; return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		public static string Serialize(object obj) { return JsonSerializer.Serialize(obj); }
	}
}
