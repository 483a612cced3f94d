using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;

// One open SQLite database under the persistent path. Rows come back as dictionaries: INTEGER as
// int (long only past int's range), REAL as float, TEXT as string, NULL as null.
public static class SQLite {
	static SqliteConnection db;

	// Returns the SQLite result code: 0 when opened, else the error (14 for a missing file).
	public static int OpenAtPersistent(string file) {
		Close();
		var path = Path.Combine(Application.persistentDataPath, file);
		db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWrite, Pooling = false }.ToString());
		try {
			db.Open();
			return 0;
		} catch (SqliteException e) {
			Debug.LogWarning("SQLite: cannot open " + path + ": " + e.Message);
			db.Dispose();
			db = null;
			return e.SqliteErrorCode;
		}
	}

	public static void Close() {
		if (db != null) db.Dispose();
		db = null;
	}

	// Each ? is bound to the next argument. A failing statement is logged and gives no rows.
	public static List<Dictionary<string, object>> ExecuteQuery(string sql, bool returnsRows = true, params object[] args) {
		var rows = new List<Dictionary<string, object>>();
		if (db == null) {
			Debug.LogError("SQLite: no open database for " + sql);
			return rows;
		}
		var text = new StringBuilder();
		bool quoted = false;
		int n = 0;
		foreach (char c in sql) {
			if (c == '\'') quoted = !quoted;
			if (c == '?' && !quoted) text.Append("@p").Append(++n);
			else text.Append(c);
		}
		try {
			using (var cmd = db.CreateCommand()) {
				cmd.CommandText = text.ToString();
				for (int i = 0; i < args.Length; i++)
					cmd.Parameters.AddWithValue("@p" + (i + 1), args[i] ?? DBNull.Value);
				if (!returnsRows) {
					cmd.ExecuteNonQuery();
					return rows;
				}
				using (var r = cmd.ExecuteReader())
					while (r.Read()) {
						var row = new Dictionary<string, object>();
						for (int i = 0; i < r.FieldCount; i++) {
							object v = r.GetValue(i);
							if (v is long) {
								long l = (long)v;
								if (l >= int.MinValue && l <= int.MaxValue) v = (int)l;
							} else if (v is double) v = (float)(double)v;
							else if (v is DBNull) v = null;
							row[r.GetName(i)] = v;
						}
						rows.Add(row);
					}
			}
		} catch (SqliteException e) {
			Debug.LogError("SQLite: " + e.Message + " in " + sql);
		}
		return rows;
	}

	// Runs the query and hands the rows (never null) to onResult before returning, so a run stays
	// repeatable; callers wait for the result in a coroutine.
	public static void ExecuteQueryAsync(string sql, bool returnsRows, Action<List<Dictionary<string, object>>> onResult, params object[] args) {
		onResult(ExecuteQuery(sql, returnsRows, args));
	}
}
