/*
 * Stand-in for the Player.IO client's BigDB values: DatabaseObject (named properties, the stored
 * object of a table row under its Key) and DatabaseArray (indexed values). Getters take a
 * property name or a dotted path ("friends.0.name"). A getter of a string, object or array gives
 * null for a missing property; a number or bool getter without a default throws; a value of
 * another type is converted where the conversion exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace PlayerIOClient
{
	public class DatabaseObject
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		internal string Table;

		public string Key { get; internal set; }

		public bool Contains(string propertyExpression)
		{
			return Find(this, propertyExpression) != null;
		}

		public bool TryGetValue(string property, out object value)
		{
			return properties.TryGetValue(property, out value);
		}

		public string GetString(string propertyExpression) { return (string)Get(this, propertyExpression, typeof(string), null); }
		public int GetInt(string propertyExpression) { return (int)Get(this, propertyExpression, typeof(int), null); }
		public uint GetUInt(string propertyExpression) { return (uint)Get(this, propertyExpression, typeof(uint), null); }
		public uint GetUInt(string propertyExpression, uint defaultValue) { return (uint)Get(this, propertyExpression, typeof(uint), defaultValue); }
		public float GetFloat(string propertyExpression) { return (float)Get(this, propertyExpression, typeof(float), null); }
		public bool GetBool(string propertyExpression) { return (bool)Get(this, propertyExpression, typeof(bool), null); }
		public bool GetBool(string propertyExpression, bool defaultValue) { return (bool)Get(this, propertyExpression, typeof(bool), defaultValue); }
		public DatabaseObject GetObject(string propertyExpression) { return Find(this, propertyExpression) as DatabaseObject; }
		public DatabaseArray GetArray(string propertyExpression) { return Find(this, propertyExpression) as DatabaseArray; }

		public void Set(string property, string value) { properties[property] = value; }
		public void Set(string property, bool value) { properties[property] = value; }
		public void Set(string property, DatabaseArray value) { properties[property] = value; }

		// Writes this object back to its table; later loads see the saved values.
		public void Save(Callback successCallback, Callback<PlayerIOError> errorCallback)
		{
			BigDB.Store(this);
			UnityEngine.Engine.Post(delegate { successCallback(); });
		}

		internal DatabaseObject Copy()
		{
			DatabaseObject copy = new DatabaseObject { Table = Table, Key = Key };
			foreach (KeyValuePair<string, object> property in properties)
				copy.properties[property.Key] = CopyValue(property.Value);
			return copy;
		}

		internal static object CopyValue(object value)
		{
			if (value is DatabaseObject)
				return ((DatabaseObject)value).Copy();
			if (value is DatabaseArray)
				return ((DatabaseArray)value).Copy();
			return value;
		}

		// The value at a dotted path of property names and array indexes, or null.
		internal static object Find(object value, string path)
		{
			foreach (string part in path.Split('.'))
			{
				int index;
				if (value is DatabaseObject)
					((DatabaseObject)value).properties.TryGetValue(part, out value);
				else if (value is DatabaseArray && int.TryParse(part, out index))
					value = ((DatabaseArray)value).Get(index);
				else
					return null;
			}
			return value;
		}

		internal static object Get(object root, string path, Type type, object defaultValue)
		{
			object value = Find(root, path);
			if (value == null)
			{
				if (defaultValue == null && type.IsValueType)
					throw new PlayerIOError(ErrorCode.GeneralError, "no property " + path);
				return defaultValue;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		// A json value as BigDB holds it: objects and arrays nested, other values as DataFile reads them.
		internal static object FromJson(JsonElement element)
		{
			if (element.ValueKind == JsonValueKind.Object)
			{
				DatabaseObject databaseObject = new DatabaseObject();
				foreach (JsonProperty property in element.EnumerateObject())
					databaseObject.properties[property.Name] = FromJson(property.Value);
				return databaseObject;
			}
			if (element.ValueKind == JsonValueKind.Array)
			{
				DatabaseArray array = new DatabaseArray();
				foreach (JsonElement item in element.EnumerateArray())
					array.Add(FromJson(item));
				return array;
			}
			return DataFile.Value(element);
		}
	}

	public class DatabaseArray
	{
		private readonly List<object> values = new List<object>();

		public int Count
		{
			get { return values.Count; }
		}

		public IEnumerable<int> Indexes
		{
			get
			{
				for (int i = 0; i < values.Count; i++)
					yield return i;
			}
		}

		public IEnumerable<KeyValuePair<int, object>> IndexesAndValues
		{
			get
			{
				for (int i = 0; i < values.Count; i++)
					yield return new KeyValuePair<int, object>(i, values[i]);
			}
		}

		public DatabaseObject GetObject(int index)
		{
			return Get(index) as DatabaseObject;
		}

		public uint GetUInt(string propertyExpression)
		{
			return (uint)DatabaseObject.Get(this, propertyExpression, typeof(uint), null);
		}

		internal void Add(object value)
		{
			values.Add(value);
		}

		internal object Get(int index)
		{
			return index >= 0 && index < values.Count ? values[index] : null;
		}

		internal DatabaseArray Copy()
		{
			DatabaseArray copy = new DatabaseArray();
			foreach (object value in values)
				copy.values.Add(DatabaseObject.CopyValue(value));
			return copy;
		}
	}
}
