// Stand-in for Mono.Data.Sqlite: hands on to Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Text;

namespace Mono.Data.Sqlite
{
	/// <summary>
	/// Parameters bind by position to the "?" marks of CommandText, in the order they were added.
	/// </summary>
	public class SqliteCommand : IDisposable
	{
		public string CommandText;
		public List<SqliteParameter> Parameters = new List<SqliteParameter>();

		private Microsoft.Data.Sqlite.SqliteCommand inner;

		internal SqliteCommand(Microsoft.Data.Sqlite.SqliteCommand inner)
		{
			this.inner = inner;
		}

		public SqliteParameter CreateParameter()
		{
			return new SqliteParameter();
		}

		public int ExecuteNonQuery()
		{
			return Prepare().ExecuteNonQuery();
		}

		public SqliteDataReader ExecuteReader()
		{
			return new SqliteDataReader(Prepare().ExecuteReader());
		}

		public void Dispose()
		{
			inner.Dispose();
		}

		/// <summary>
		/// Microsoft.Data.Sqlite binds by name only, so the n-th "?" outside a quoted literal
		/// becomes "@pn" and the n-th parameter is given that name.
		/// </summary>
		private Microsoft.Data.Sqlite.SqliteCommand Prepare()
		{
			StringBuilder sql = new StringBuilder();
			bool quoted = false;
			int count = 0;
			foreach (char c in CommandText)
			{
				if (c == '\'')
				{
					quoted = !quoted;
				}
				if (c == '?' && !quoted)
				{
					sql.Append("@p").Append(count++);
				}
				else
				{
					sql.Append(c);
				}
			}
			inner.CommandText = sql.ToString();
			inner.Parameters.Clear();
			for (int i = 0; i < Parameters.Count; i++)
			{
				inner.Parameters.AddWithValue("@p" + i, Parameters[i].Value ?? DBNull.Value);
			}
			return inner;
		}
	}
}
