/*
 * Saves values as JSON files in the persistent data folder and reads them back, and reads raw
 * bytes from the persistent or streaming assets folder. The shared options replace
 * System.Text.Json's usual public-property contract with one that AllFields builds from fields, so
 * Serialize and Deserialize must both use these options to agree on names.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

// Files under the persistent path. Serialize keeps every instance field of a class or struct,
// private ones too (as a binary formatter would), as JSON in a file named by the key.
public static class Storage {
	static readonly JsonSerializerOptions options = new JsonSerializerOptions {
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { AllFields } }
	};

	static void AllFields(JsonTypeInfo info) {
		// Only object contracts are rebuilt; arrays, dictionaries and primitives keep their
		// default handling.
		if (info.Kind != JsonTypeInfoKind.Object) return;
		info.Properties.Clear();
		// The walk climbs the base classes up to object or ValueType, so inherited private fields
		// are kept as well.
		for (var t = info.Type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsNotSerialized) continue;
				// A base type's field is named with its type as prefix, such as Base.count, so it
				// cannot clash with a same-named field of the derived class.
				var p = info.CreateJsonPropertyInfo(f.FieldType, t == info.Type ? f.Name : t.Name + "." + f.Name);
				p.Get = f.GetValue;
				p.Set = f.SetValue;
				info.Properties.Add(p);
			}
	}

	static string PersistentPath(string name) {
		return Path.Combine(Application.persistentDataPath, name);
	}

	public static void Serialize<T>(T value, string key) {
		WriteTo(JsonSerializer.SerializeToUtf8Bytes(value, options), key);
	}

	// A missing or unreadable file gives default(T).
	public static T Deserialize<T>(string key) {
		var bytes = ReadFromPersistent(key);
		if (bytes == null) return default(T);
		try {
			return JsonSerializer.Deserialize<T>(bytes, options);
		} catch (Exception e) {
			Debug.LogWarning("Storage: cannot read " + key + ": " + e.Message);
			return default(T);
		}
	}

	public static string BuildPath(string dir, string file) {
		return Path.Combine(dir, file);
	}

	public static bool Exists(string fullPath) {
		return File.Exists(fullPath);
	}

	public static void Delete(string name) {
		File.Delete(PersistentPath(name));
	}

	static byte[] Read(string path) {
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
	}

	public static byte[] ReadFromPersistent(string name) {
		return Read(PersistentPath(name));
	}

	public static byte[] ReadFromStreamingAssets(string name) {
		return Read(Path.Combine(Application.streamingAssetsPath, name));
	}

	public static void WriteTo(byte[] bytes, string name) {
		// The folder is created first, since WriteAllBytes fails when its directory is missing.
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(PersistentPath(name), bytes);
	}
}
