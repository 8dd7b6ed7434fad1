using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Holds the connection to the content database and runs queries for DataModelAccess. Every
/// method that returns an Error gives null on success.
/// </summary>
public class AccessBase : MonoBehaviour
{
	public class Error
	{
		public enum Code
		{
			NotConnected,
			NotFound,
			WrongDataModel,
			Exception
		}

		public Code code;
		public string description;

		public Error(Code code, string description)
		{
			this.code = code;
			this.description = description;
		}

		public static Error NotConnected()
		{
			return new Error(Code.NotConnected, "Not connected to the content database");
		}

		public static Error NotFound(string what)
		{
			return new Error(Code.NotFound, "Not found: " + what);
		}

		public static Error WrongDataModel(string type)
		{
			return new Error(Code.WrongDataModel, "No reader for data model " + type);
		}

		public static Error Exception(System.Exception x)
		{
			return new Error(Code.Exception, x.ToString());
		}
	}

	protected SqliteConnection db;

	/// <summary>
	/// Closes any earlier connection first. A missing file is an error rather than a new empty
	/// database.
	/// </summary>
	public Error Connect(string path)
	{
		if (db != null)
		{
			db.Close();
			db = null;
		}
		if (!File.Exists(path))
		{
			return Error.NotFound(path);
		}
		try
		{
			db = new SqliteConnection("URI=file:" + path);
			db.Open();
		}
		catch (System.Exception x)
		{
			db = null;
			return Error.Exception(x);
		}
		return null;
	}

	public bool IsConnected()
	{
		return db != null;
	}

	/// <summary>
	/// Runs sql, its ? placeholders bound to values in order, and hands the reader, before its
	/// first row, to read. Throws on any failure.
	/// </summary>
	public void OpenReader(string sql, Action<SqliteDataReader> read, params object[] values)
	{
		if (!IsConnected())
		{
			throw new InvalidOperationException("Not connected to the content database");
		}
		using (SqliteCommand cmd = db.CreateCommand())
		{
			cmd.CommandText = sql;
			foreach (object value in values)
			{
				SqliteParameter parameter = cmd.CreateParameter();
				parameter.Value = value;
				cmd.Parameters.Add(parameter);
			}
			using (SqliteDataReader reader = cmd.ExecuteReader())
			{
				read(reader);
			}
		}
	}

	/// <summary>
	/// read gets the reader on the first row and may go on reading further rows itself. No row
	/// gives a NotFound error.
	/// </summary>
	public Error GetSingle<T>(string sql, out T m, Func<SqliteDataReader, T> read)
	{
		T found = default(T);
		bool any = false;
		Error error = Run(sql, delegate(SqliteDataReader reader)
		{
			any = reader.Read();
			if (any)
			{
				found = read(reader);
			}
		});
		m = found;
		return (error == null && !any) ? Error.NotFound(sql) : error;
	}

	/// <summary>
	/// One item per row; on an error the list is empty.
	/// </summary>
	public Error GetList<T>(string sql, out List<T> list, Func<SqliteDataReader, T> read)
	{
		List<T> rows = new List<T>();
		Error error = Run(sql, delegate(SqliteDataReader reader)
		{
			while (reader.Read())
			{
				rows.Add(read(reader));
			}
		});
		list = (error == null) ? rows : new List<T>();
		return error;
	}

	/// <summary>
	/// As GetSingle, but logs the error and gives null (default) instead.
	/// </summary>
	public T GetSingleObject<T>(string sql, Func<SqliteDataReader, T> read)
	{
		T m;
		Error error = GetSingle(sql, out m, read);
		if (error != null)
		{
			Log.Warning("GetSingleObject ({0}) {1}", error.code, error.description);
		}
		return m;
	}

	public List<T> GetMultiObject<T>(string sql, Func<SqliteDataReader, T> read)
	{
		List<T> list;
		Error error = GetList(sql, out list, read);
		if (error != null)
		{
			Log.Warning("GetMultiObject ({0}) {1}", error.code, error.description);
		}
		return list;
	}

	private Error Run(string sql, Action<SqliteDataReader> read)
	{
		if (!IsConnected())
		{
			return Error.NotConnected();
		}
		try
		{
			OpenReader(sql, read);
		}
		catch (System.Exception x)
		{
			return Error.Exception(x);
		}
		return null;
	}
}
