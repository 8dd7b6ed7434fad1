// Stand-in for the game's server: small helpers to build and read JSON with LitJson.
using System.Globalization;
using LitJson;

namespace GameServer
{
	internal static class Json
	{
		public static JsonData Obj()
		{
			JsonData d = new JsonData();
			d.SetJsonType(JsonType.Object);
			return d;
		}

		public static JsonData Obj(string key, JsonData value)
		{
			JsonData d = Obj();
			d[key] = value;
			return d;
		}

		public static JsonData Arr()
		{
			JsonData d = new JsonData();
			d.SetJsonType(JsonType.Array);
			return d;
		}

		// null when the text is not JSON
		public static JsonData Parse(string text)
		{
			try
			{
				return string.IsNullOrEmpty(text) ? null : JsonMapper.ToObject(text);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static JsonData Get(JsonData d, string key)
		{
			return d != null && d.IsObject && d.ContainsKey(key) ? d[key] : null;
		}

		public static string Str(JsonData d, string key)
		{
			JsonData v = Get(d, key);
			return v == null ? null : Text(v);
		}

		public static string Text(JsonData v)
		{
			if (v == null)
			{
				return null;
			}
			if (v.IsString)
			{
				return (string)v;
			}
			if (v.IsBoolean)
			{
				return (bool)v ? "true" : "false";
			}
			if (v.IsDouble)
			{
				return ((double)v).ToString(CultureInfo.InvariantCulture);
			}
			return v.IsArray || v.IsObject ? v.ToJson() : v.ToString();
		}

		public static double Real(JsonData d, string key)
		{
			double n;
			string s = Str(d, key);
			return s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out n) ? n : 0;
		}

		public static int Int(JsonData d, string key)
		{
			return (int)Real(d, key);
		}

		public static bool Flag(JsonData d, string key)
		{
			string s = Str(d, key);
			return s == "true" || (s != null && Real(d, key) != 0);
		}
	}
}
