// Stand-in for Mono.Data.Sqlite: hands on to Microsoft.Data.Sqlite.
using System;

namespace Mono.Data.Sqlite
{
	/// <summary>
	/// Takes Mono's connection string ("URI=file:" + path, or "Data Source=" + path) and opens the
	/// file without pooling, so a closed connection lets go of the file at once.
	/// </summary>
	public class SqliteConnection : IDisposable
	{
		internal Microsoft.Data.Sqlite.SqliteConnection inner;

		public SqliteConnection(string connectionString)
		{
			Microsoft.Data.Sqlite.SqliteConnectionStringBuilder builder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
			foreach (string part in connectionString.Split(';'))
			{
				int equals = part.IndexOf('=');
				if (equals < 0)
				{
					continue;
				}
				string key = part.Substring(0, equals).Trim().ToLowerInvariant();
				string value = part.Substring(equals + 1).Trim();
				if (key == "uri" || key == "data source")
				{
					builder.DataSource = value.StartsWith("file:") ? value.Substring(5) : value;
				}
			}
			builder.Pooling = false;
			inner = new Microsoft.Data.Sqlite.SqliteConnection(builder.ToString());
		}

		public void Open()
		{
			inner.Open();
		}

		public void Close()
		{
			inner.Close();
		}

		public SqliteCommand CreateCommand()
		{
			return new SqliteCommand(inner.CreateCommand());
		}

		public void Dispose()
		{
			inner.Dispose();
		}
	}
}
