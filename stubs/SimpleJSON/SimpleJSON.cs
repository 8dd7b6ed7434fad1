// Stand-in for SimpleJSON: a JSON tree (objects, arrays, values) parsed and written through LitJson, read from zip files through SharpZipLib.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;

namespace SimpleJSON
{
	/// <summary>
	/// Parses JSON text through LitJson into a tree of objects, arrays and values that can be
	/// indexed, counted, enumerated and written back as JSON text, and reads that text from the
	/// first file entry of a zip archive.
	/// </summary>
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}

	public class JSONNode
	{
		// Missing keys and indexes give an empty node that compares equal to null.
		public virtual JSONNode this[string aKey] { get { return JSONMissing.Node; } }
		/// <summary>
		/// The indexers in this stub can only read. SimpleJSON's indexers can also be assigned,
		/// which adds or replaces keys and items.
		/// </summary>
		public virtual JSONNode this[int aIndex] { get { return JSONMissing.Node; } }
		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		public JSONClass AsObject { get { return this as JSONClass; } }

		public static implicit operator string(JSONNode d)
		{
			return IsNull(d) ? null : d.Value;
		}

		static bool IsNull(object o)
		{
			return o == null || o is JSONMissing;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			return (IsNull(a) && IsNull(b)) || ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		// LitJson writes only arrays and objects at the top, so a string is written as a one-item array, brackets cut.
		internal static string Quote(string s)
		{
			string json = JsonMapper.ToJson(new string[] { s });
			return json.Substring(1, json.Length - 2);
		}

		// Empty or blank text gives null; malformed text throws LitJson's JsonException.
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
			{
				return null;
			}
			return From(JsonMapper.ToObject(aJSON));
		}

		static JSONNode From(JsonData d)
		{
			if (d == null)
			{
				return new JSONData("null", false);
			}
			if (d.IsObject)
			{
				JSONClass c = new JSONClass();
				foreach (DictionaryEntry e in (IDictionary)d)
				{
					c.Add((string)e.Key, From((JsonData)e.Value));
				}
				return c;
			}
			if (d.IsArray)
			{
				JSONArray a = new JSONArray();
				for (int i = 0; i < d.Count; i++)
				{
					a.Add(From(d[i]));
				}
				return a;
			}
			if (d.IsString)
			{
				return new JSONData((string)d, true);
			}
			if (d.IsDouble)
			{
				return new JSONData(((double)d).ToString("R", CultureInfo.InvariantCulture), false);
			}
			return new JSONData(d.ToJson(), false);
		}

		// The file is a zip archive; its first file entry holds the JSON text in UTF-8.
		public static JSONNode LoadFromCompressedFile(string aFileName)
		{
			using (ZipFile zip = new ZipFile(aFileName))
			{
				foreach (ZipEntry entry in zip)
				{
					if (!entry.IsFile)
					{
						continue;
					}
					using (StreamReader reader = new StreamReader(zip.GetInputStream(entry), Encoding.UTF8))
					{
						return Parse(reader.ReadToEnd());
					}
				}
			}
			throw new InvalidDataException("No file entry in " + aFileName);
		}
	}

	public class JSONData : JSONNode
	{
		string data;
		bool quoted;

		public JSONData(string aData, bool aQuoted)
		{
			data = aData;
			quoted = aQuoted;
		}

		public override string Value { get { return data; } }

		public override string ToString()
		{
			return quoted ? Quote(data) : data;
		}
	}

	public class JSONArray : JSONNode
	{
		List<JSONNode> list = new List<JSONNode>();

		internal void Add(JSONNode aItem)
		{
			list.Add(aItem);
		}

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : JSONMissing.Node; }
		}

		public override int Count { get { return list.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return list; } }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < list.Count; i++)
			{
				sb.Append(i > 0 ? "," : "").Append(list[i].ToString());
			}
			return sb.Append("]").ToString();
		}
	}

	public class JSONClass : JSONNode
	{
		List<string> keys = new List<string>();
		Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		internal void Add(string aKey, JSONNode aItem)
		{
			if (!items.ContainsKey(aKey))
			{
				keys.Add(aKey);
			}
			items[aKey] = aItem;
		}

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode n;
				return aKey != null && items.TryGetValue(aKey, out n) ? n : JSONMissing.Node;
			}
		}

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < keys.Count ? items[keys[aIndex]] : JSONMissing.Node; }
		}

		public override int Count { get { return keys.Count; } }

		public override IEnumerable<JSONNode> Childs
		{
			get
			{
				foreach (string k in keys)
				{
					yield return items[k];
				}
			}
		}

		// Writes the key at aIndex, in file order, into aKey when it is an integer; otherwise
		// leaves aKey as it was and returns false.
		public bool GetKey(int aIndex, ref int aKey)
		{
			int v;
			if (!int.TryParse(keys[aIndex], NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
			{
				return false;
			}
			aKey = v;
			return true;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			for (int i = 0; i < keys.Count; i++)
			{
				sb.Append(i > 0 ? "," : "").Append(Quote(keys[i])).Append(":").Append(items[keys[i]].ToString());
			}
			return sb.Append("}").ToString();
		}
	}

	class JSONMissing : JSONNode
	{
		public static readonly JSONMissing Node = new JSONMissing();

		public override string ToString()
		{
			return "";
		}
	}
}
