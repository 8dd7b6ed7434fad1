// Stand-in for the game's server: the content database, built from content.sql into a file whose bytes are served,
// with their MD5 hash and the CONFIG VERSION row, and its rows for the shop, gacha, reward and creature lookups.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Data.Sqlite;

namespace GameServer
{
	internal class Content
	{
		public byte[] Bytes;
		public string Hash;
		public int Version;
		Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();

		public static Content Build(string sqlPath)
		{
			Content c = new Content();
			string file = Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N") + ".db");
			try
			{
				using (SqliteConnection db = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
				{
					db.Open();
					using (SqliteCommand cmd = db.CreateCommand())
					{
						cmd.CommandText = File.ReadAllText(sqlPath);
						cmd.ExecuteNonQuery();
					}
					foreach (Dictionary<string, string> t in Query(db, "SELECT name FROM sqlite_master WHERE type = 'table'"))
					{
						c.tables[t["name"]] = Query(db, "SELECT * FROM \"" + t["name"] + "\"");
					}
				}
				c.Bytes = File.ReadAllBytes(file);
			}
			finally
			{
				File.Delete(file);
			}
			c.Hash = Convert.ToHexString(MD5.HashData(c.Bytes)).ToLowerInvariant();
			Dictionary<string, string> version = c.Find("config", "key", "VERSION");
			c.Version = version == null ? 0 : Int(version, "value");
			return c;
		}

		static List<Dictionary<string, string>> Query(SqliteConnection db, string sql)
		{
			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			using (SqliteCommand cmd = db.CreateCommand())
			{
				cmd.CommandText = sql;
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						Dictionary<string, string> row = new Dictionary<string, string>();
						for (int i = 0; i < reader.FieldCount; i++)
						{
							row[reader.GetName(i)] = Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
						}
						rows.Add(row);
					}
				}
			}
			return rows;
		}

		public List<Dictionary<string, string>> Rows(string table)
		{
			List<Dictionary<string, string>> rows;
			return tables.TryGetValue(table, out rows) ? rows : new List<Dictionary<string, string>>();
		}

		// the first row whose column holds the value, or null
		public Dictionary<string, string> Find(string table, string column, string value)
		{
			foreach (Dictionary<string, string> row in Rows(table))
			{
				string v;
				if (row.TryGetValue(column, out v) && v == value)
				{
					return row;
				}
			}
			return null;
		}

		public static int Int(Dictionary<string, string> row, string column)
		{
			string v;
			double n;
			if (row == null || !row.TryGetValue(column, out v) || !double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out n))
			{
				return 0;
			}
			return (int)n;
		}
	}
}
