// Stand-in for NGUI: Localization, text by key and language from the Resources text asset "Localization" in CSV form `KEY,English,...` (see README.md).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization {
	static Dictionary<string, string[]> mDict;
	static string[] mLanguages = new string[0];
	static string mLanguage;
	static int mIndex = -1;

	public static string language {
		get { Init(); return mLanguage; }
		set {
			Init();
			if (string.IsNullOrEmpty(value)) return;
			mLanguage = value;
			// A name that is no CSV column leaves mIndex at -1, so Get returns keys; NGUI would
			// also try a Resources text asset of that name.
			mIndex = Array.IndexOf(mLanguages, value);
			if (mIndex >= 0) PlayerPrefs.SetString("Language", value);
		}
	}

	static void Init() {
		if (mDict != null) return;
		mDict = new Dictionary<string, string[]>();
		if (mLanguage == null) mLanguage = PlayerPrefs.GetString("Language", "English");
		TextAsset a = Resources.Load<TextAsset>("Localization");
		if (a != null) LoadCSV(a);
	}

	public static bool LoadCSV(TextAsset asset) {
		List<string[]> rows = ReadCSV(asset.text.TrimStart('\uFEFF'));
		if (rows.Count == 0 || rows[0][0] != "KEY") return false;
		mDict = new Dictionary<string, string[]>();
		mLanguages = rows[0][1..];
		foreach (string[] r in rows)
			if (r[0].Length > 0 && r != rows[0]) mDict[r[0]] = r[1..];
		language = mLanguage ?? PlayerPrefs.GetString("Language", "English");
		return true;
	}

	static List<string[]> ReadCSV(string s) {
		List<string[]> rows = new List<string[]>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= s.Length; i++) {
			char c = i < s.Length ? s[i] : '\n';
			if (quoted) {
				if (c != '"') cell.Append(c);
				else if (i + 1 < s.Length && s[i + 1] == '"') { cell.Append('"'); i++; }
				else quoted = false;
			} else if (c == '"') quoted = true;
			else if (c != ',' && c != '\n' && c != '\r') cell.Append(c);
			else {
				row.Add(cell.ToString().Replace("\\n", "\n"));
				cell.Clear();
				if (c == ',') continue;
				if (c == '\r' && i + 1 < s.Length && s[i + 1] == '\n') i++;
				rows.Add(row.ToArray());
				row.Clear();
			}
		}
		return rows;
	}

	public static string Get(string key) {
		if (key == null) return null;
		Init();
		string[] v;
		return mIndex >= 0 && mDict.TryGetValue(key, out v) && mIndex < v.Length && v[mIndex].Length > 0 ? v[mIndex] : key;
	}
}
