/*
 * Values go to PlayerPrefs as Base64 of their UTF-8 bytes XORed with a pattern built from the key,
 * so the same text under two keys is stored differently; integers are stored as their decimal
 * text.
 */
using System;
using System.Text;
using UnityEngine;

// PlayerPrefs whose values are stored masked; a value that does not decode reads as the default.
public static class SecurePrefs {
	static byte[] Mask(string key, byte[] b) {
		// XOR with the same pattern undoes itself, so GetString and SetString share this; it
		// changes b in place.
		for (int i = 0; i < b.Length; i++) b[i] ^= (byte)(key[i % key.Length] * 31 + i);
		return b;
	}

	public static SecureInt GetInt(string key, int defaultValue) {
		int value;
		// Stored text that is not an integer also gives defaultValue.
		return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value) {
		SetString(key, value.ToString());
	}

	public static string GetString(string key, string defaultValue) {
		if (!PlayerPrefs.HasKey(key)) return defaultValue;
		try {
			return Encoding.UTF8.GetString(Mask(key, Convert.FromBase64String(PlayerPrefs.GetString(key))));
		} catch (FormatException) {
			return defaultValue;
		}
	}

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, Convert.ToBase64String(Mask(key, Encoding.UTF8.GetBytes(value))));
	}

	public static void Save() {
		PlayerPrefs.Save();
	}
}
