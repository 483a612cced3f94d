// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file in Application.persistentDataPath (see README.md).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, float> floats { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
		static readonly JsonSerializerOptions opts = new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static Store store;
		static string loadedFrom;

		// The file is read again whenever persistentDataPath changes (tests point it elsewhere).
		static Store S
		{
			get
			{
				var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (store == null || f != loadedFrom)
				{
					loadedFrom = f;
					store = File.Exists(f) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(f), opts) ?? new Store() : new Store();
				}
				return store;
			}
		}
		static void Remove(string key) { S.ints.Remove(key); store.floats.Remove(key); store.strings.Remove(key); }
		/// <summary>
		/// Every set writes the JSON file at once, unlike Unity, which keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); store.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); store.strings[key] = value ?? ""; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { return S.ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return S.strings.TryGetValue(key, out var v) ? v : defaultValue; }
		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key); }
		public static void Save() { var s = S; File.WriteAllText(loadedFrom, JsonSerializer.Serialize(s, opts)); }
	}
}
