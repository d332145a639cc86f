/*
 * Stand-in for the Player.IO client's Message: a type and an ordered list of values (strings,
 * numbers, booleans, byte arrays), read back by index with typed getters. A getter converts a
 * value of another type where the conversion exists (a stored int read as uint or float); an index
 * past the end throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PlayerIOClient
{
	public class Message
	{
		private readonly List<object> values = new List<object>();

		public Message(string type, params object[] parameters)
		{
			Type = type;
			if (parameters != null)
				values.AddRange(parameters);
		}

		public string Type { get; private set; }

		public int Count
		{
			get { return values.Count; }
		}

		public static Message Create(string type, params object[] parameters)
		{
			return new Message(type, parameters);
		}

		public void Add(string value) { values.Add(value); }
		public void Add(int value) { values.Add(value); }
		public void Add(uint value) { values.Add(value); }
		public void Add(long value) { values.Add(value); }
		public void Add(ulong value) { values.Add(value); }
		public void Add(float value) { values.Add(value); }
		public void Add(double value) { values.Add(value); }
		public void Add(bool value) { values.Add(value); }
		public void Add(byte[] value) { values.Add(value); }

		public string GetString(long index) { return (string)Get(index, typeof(string)); }
		public int GetInt(long index) { return (int)Get(index, typeof(int)); }
		public uint GetUInt(long index) { return (uint)Get(index, typeof(uint)); }
		public float GetFloat(long index) { return (float)Get(index, typeof(float)); }
		public bool GetBoolean(long index) { return (bool)Get(index, typeof(bool)); }

		public byte[] GetByteArray(long index)
		{
			object value = values[checked((int)index)];
			return value as string != null ? Convert.FromBase64String((string)value) : (byte[])value;
		}

		private object Get(long index, Type type)
		{
			return Convert.ChangeType(values[checked((int)index)], type, CultureInfo.InvariantCulture);
		}

		internal object this[int index]
		{
			get { return values[index]; }
		}

		public override string ToString()
		{
			List<string> texts = new List<string>();
			foreach (object value in values)
				texts.Add(value is byte[] ? "byte[" + ((byte[])value).Length + "]" : Convert.ToString(value, CultureInfo.InvariantCulture));
			return Type + " [" + string.Join(", ", texts) + "]";
		}
	}
}
