/*
 * Stand-in for the Player.IO client's BigDB service: an in-memory store of tables of objects by
 * key, filled at first use from bigdb.json and kept for the whole process (as on the server).
 * Loads hand back copies; DatabaseObject.Save writes one back. A missing key loads as null; the
 * *OrCreate loads store an empty object for it. LoadRange reads the index name as a property
 * path: it returns the table's objects that hold that property with a value between start and
 * stop (each bound left out when null; numbers compare as numbers, strings ordinally), sorted by
 * it, at most limit of them. Results arrive on the engine's next frame.
 *
 * bigdb.json (see DataFile for where it is found; BigDB.DataFile or PLAYERIO_BIGDB override):
 *   { "<table>": { "<key>": { "<property>": <value>, ... }, ... }, ... }
 * Values are strings, numbers, booleans, objects and arrays; table, key and property names are as
 * the code builds them (hidden ones are ids as text, "-62466018").
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace PlayerIOClient
{
	public class BigDB
	{
		private static Dictionary<string, Dictionary<string, DatabaseObject>> tables;

		private static string dataFile;

		// Set by tests to load their own file; setting it empties the store, to be filled again.
		public static string DataFile
		{
			get { return PlayerIOClient.DataFile.Locate(dataFile, "PLAYERIO_BIGDB", "bigdb.json"); }
			set { dataFile = value; tables = null; }
		}

		public void Load(string table, string key, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
		{
			DatabaseObject found = Find(table, key, false);
			Engine.Post(delegate { successCallback(found); });
		}

		public void LoadOrCreate(string table, string key, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
		{
			DatabaseObject found = Find(table, key, true);
			Engine.Post(delegate { successCallback(found); });
		}

		public void LoadKeys(string table, string[] keys, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback)
		{
			DatabaseObject[] found = FindKeys(table, keys, false);
			Engine.Post(delegate { successCallback(found); });
		}

		public void LoadKeysOrCreate(string table, string[] keys, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback = null)
		{
			DatabaseObject[] found = FindKeys(table, keys, true);
			Engine.Post(delegate { successCallback(found); });
		}

		public void LoadRange(string table, string index, object[] indexPath, object start, object stop, int limit, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback)
		{
			List<KeyValuePair<object, DatabaseObject>> found = new List<KeyValuePair<object, DatabaseObject>>();
			foreach (DatabaseObject stored in Table(table).Values)
			{
				object value = DatabaseObject.Find(stored, index);
				if (Compare(value, value) != null && (start == null || Compare(value, start) >= 0) && (stop == null || Compare(value, stop) <= 0))
					found.Add(new KeyValuePair<object, DatabaseObject>(value, stored.Copy()));
			}
			found.Sort((a, b) =>
			{
				int order = Compare(a.Key, b.Key) ?? (a.Key is string ? 1 : -1);
				return order != 0 ? order : string.CompareOrdinal(a.Value.Key, b.Value.Key);
			});
			List<DatabaseObject> result = new List<DatabaseObject>();
			for (int i = 0; i < found.Count && i < limit; i++)
				result.Add(found[i].Value);
			DatabaseObject[] objects = result.ToArray();
			Engine.Post(delegate { successCallback(objects); });
		}

		// Order of two index values: numbers as numbers, strings ordinally; null for values of
		// different kinds or of other kinds, which fall in no range (numbers sort before strings).
		private static int? Compare(object value, object other)
		{
			if (value is string && other is string)
				return string.CompareOrdinal((string)value, (string)other);
			if (IsNumber(value) && IsNumber(other))
				return Convert.ToDouble(value, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(other, CultureInfo.InvariantCulture));
			return null;
		}

		private static bool IsNumber(object value)
		{
			return value is int || value is uint || value is long || value is ulong || value is float || value is double;
		}

		internal static void Store(DatabaseObject databaseObject)
		{
			Table(databaseObject.Table)[databaseObject.Key] = databaseObject.Copy();
		}

		private static DatabaseObject[] FindKeys(string table, string[] keys, bool create)
		{
			DatabaseObject[] found = new DatabaseObject[keys.Length];
			for (int i = 0; i < keys.Length; i++)
				found[i] = Find(table, keys[i], create);
			return found;
		}

		private static DatabaseObject Find(string table, string key, bool create)
		{
			Dictionary<string, DatabaseObject> rows = Table(table);
			DatabaseObject stored;
			if (!rows.TryGetValue(key, out stored))
			{
				if (!create)
					return null;
				stored = new DatabaseObject { Table = table, Key = key };
				rows[key] = stored;
			}
			return stored.Copy();
		}

		private static Dictionary<string, DatabaseObject> Table(string table)
		{
			if (tables == null)
				tables = LoadTables(DataFile);
			Dictionary<string, DatabaseObject> rows;
			if (!tables.TryGetValue(table, out rows))
			{
				rows = new Dictionary<string, DatabaseObject>();
				tables[table] = rows;
			}
			return rows;
		}

		private static Dictionary<string, Dictionary<string, DatabaseObject>> LoadTables(string path)
		{
			Dictionary<string, Dictionary<string, DatabaseObject>> loaded = new Dictionary<string, Dictionary<string, DatabaseObject>>();
			JsonElement? root = PlayerIOClient.DataFile.Read(path);
			if (root == null)
				return loaded;
			foreach (JsonProperty table in root.Value.EnumerateObject())
			{
				Dictionary<string, DatabaseObject> rows = new Dictionary<string, DatabaseObject>();
				foreach (JsonProperty row in table.Value.EnumerateObject())
				{
					DatabaseObject databaseObject = (DatabaseObject)DatabaseObject.FromJson(row.Value);
					databaseObject.Table = table.Name;
					databaseObject.Key = row.Name;
					rows[row.Name] = databaseObject;
				}
				loaded[table.Name] = rows;
			}
			return loaded;
		}
	}
}
