// Stand-in for Mono.Data.Sqlite: hands on to Microsoft.Data.Sqlite.
using System;

namespace Mono.Data.Sqlite
{
	public class SqliteDataReader : IDisposable
	{
		private Microsoft.Data.Sqlite.SqliteDataReader inner;

		internal SqliteDataReader(Microsoft.Data.Sqlite.SqliteDataReader inner)
		{
			this.inner = inner;
		}

		public bool Read()
		{
			return inner.Read();
		}

		public int GetInt32(int i)
		{
			return inner.GetInt32(i);
		}

		public string GetString(int i)
		{
			return inner.GetString(i);
		}

		/// <summary>
		/// INTEGER comes back as long, REAL as double, TEXT as string, NULL as DBNull.
		/// </summary>
		public object GetValue(int i)
		{
			return inner.GetValue(i);
		}

		public void Dispose()
		{
			inner.Dispose();
		}
	}
}
