using System.Collections.Generic;
using System.Globalization;

namespace LitJson
{
	/// <summary>
	/// The game's JSON value over LitJson's JsonData. Getters convert between the number kinds
	/// JSON gives (int, long, double or a numeric string); a missing key reads as 0, false or null.
	/// </summary>
	public class JsonObject
	{
		private JsonData data;

		public JsonObject()
		{
			data = new JsonData();
			// The object type is set up front, so Contains and Find accept the new value before
			// any key is set.
			data.SetJsonType(JsonType.Object);
		}

		public JsonObject(string json)
		{
			data = JsonMapper.ToObject(json);
		}

		public JsonObject(JsonData data)
		{
			this.data = data;
		}

		public static implicit operator JsonObject(JsonData data)
		{
			// Null stays null, so GetObject and GetObjectList entries give null rather than a
			// wrapper around nothing.
			return data == null ? null : new JsonObject(data);
		}

		/// <summary>
		/// Set takes a string, number, bool, JsonData or JsonObject; get wraps the value, null if
		/// missing.
		/// </summary>
		public object this[string key]
		{
			get { JsonData v = Find(key); return v == null ? null : new JsonObject(v); }
			set { data[key] = Wrap(value); }
		}

		public bool Contains(string key)
		{
			return data != null && data.IsObject && data.ContainsKey(key);
		}

		public string GetString(string key)
		{
			JsonData v = Find(key);
			if (v == null)
			{
				return null;
			}
			// Non-strings come back as JSON text; for example, the number 5 reads as "5".
			return v.IsString ? (string)v : v.ToJson();
		}

		public int GetInt(string key)
		{
			return (int)GetLong(key);
		}

		public int GetIntOrDefault(string key, int defaultValue)
		{
			JsonData v = Find(key);
			double d;
			return v != null && ToDouble(v, out d) ? (int)ToLong(v) : defaultValue;
		}

		public long GetLong(string key)
		{
			return ToLong(Find(key));
		}

		public float GetFloat(string key)
		{
			double d;
			// A missing or non-numeric value leaves d at 0, so the result is 0.
			ToDouble(Find(key), out d);
			return (float)d;
		}

		public bool GetBoolean(string key)
		{
			JsonData v = Find(key);
			if (v == null)
			{
				return false;
			}
			if (v.IsBoolean)
			{
				return (bool)v;
			}
			if (v.IsString)
			{
				// Only the text true, in any letter case, counts; the string "1" is false.
				return ((string)v).ToLowerInvariant() == "true";
			}
			// A double is truncated first, so 0.5 becomes 0 and reads as false.
			return ToLong(v) != 0;
		}

		public JsonObject GetObject(string key)
		{
			return Find(key);
		}

		/// <summary>
		/// The entries of the array under key, or null when there is no array there.
		/// </summary>
		public List<JsonObject> GetObjectList(string key)
		{
			JsonData v = Find(key);
			if (v == null || !v.IsArray)
			{
				return null;
			}
			List<JsonObject> list = new List<JsonObject>();
			for (int i = 0; i < v.Count; i++)
			{
				list.Add(v[i]);
			}
			return list;
		}

		public void SetString(string key, string value)
		{
			data[key] = value;
		}

		public void SetList(string key, object[] values)
		{
			JsonData list = new JsonData();
			list.SetJsonType(JsonType.Array);
			for (int i = 0; i < values.Length; i++)
			{
				list.Add(Wrap(values[i]));
			}
			data[key] = list;
		}

		public string ToJson()
		{
			return data == null ? "null" : data.ToJson();
		}

		public override string ToString()
		{
			return ToJson();
		}

		private JsonData Find(string key)
		{
			// Contains already rules out null data and non-objects, so the indexer only runs on an
			// object.
			return Contains(key) ? data[key] : null;
		}

		private static JsonData Wrap(object value)
		{
			if (value == null || value is JsonData)
			{
				return (JsonData)value;
			}
			if (value is JsonObject)
			{
				return ((JsonObject)value).data;
			}
			if (value is float)
			{
				// The float is widened to double, so 1.5f is stored as 1.5.
				return new JsonData((double)(float)value);
			}
			return new JsonData(value);
		}

		private static long ToLong(JsonData v)
		{
			if (v != null && v.IsInt)
			{
				return (int)v;
			}
			if (v != null && v.IsLong)
			{
				return (long)v;
			}
			long l;
			// Numeric strings are parsed as integers first, so large values keep their precision.
			// Anything else takes the double path and truncates toward zero, so "2.9" gives 2.
			if (v != null && v.IsString && long.TryParse((string)v, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			{
				return l;
			}
			double d;
			ToDouble(v, out d);
			return (long)d;
		}

		private static bool ToDouble(JsonData v, out double d)
		{
			d = 0;
			if (v == null)
			{
				return false;
			}
			if (v.IsInt)
			{
				d = (int)v;
			}
			else if (v.IsLong)
			{
				d = (long)v;
			}
			else if (v.IsDouble)
			{
				d = (double)v;
			}
			else if (v.IsBoolean)
			{
				d = (bool)v ? 1 : 0;
			}
			else
			{
				// The parse uses the invariant culture without thousands separators, so "1,5"
				// fails and d stays 0.
				return v.IsString && double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
			}
			return true;
		}
	}
}
