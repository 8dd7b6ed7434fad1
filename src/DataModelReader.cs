using System;
using System.Collections.Generic;
using System.Globalization;
using Mono.Data.Sqlite;

/// <summary>
/// Turns the rows of one table into models. Each AddItem names a column and the action that
/// stores it into model; sqlRequest selects those columns in the order they were added.
/// </summary>
public class DataModelReader<T> where T : new()
{
	public T model;
	public string sqlRequest;

	private string table;
	private List<string> columns = new List<string>();
	private List<Action> setters = new List<Action>();
	private SqliteDataReader reader;
	private int column;

	public DataModelReader(string table, Action<DataModelReader<T>> init)
	{
		this.table = table;
		init(this);
	}

	public void AddItem(string column, Action setter)
	{
		columns.Add(column);
		setters.Add(setter);
		sqlRequest = "SELECT " + string.Join(",", columns.ToArray()) + " FROM " + table;
	}

	/// <summary>
	/// The value of the column being read, converted to U; NULL gives default(U).
	/// </summary>
	public U ReadOneValue<U>()
	{
		object value = reader.GetValue(column);
		if (value is DBNull)
		{
			return default(U);
		}
		return (U)Convert.ChangeType(value, typeof(U), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Builds a model from the reader's current row.
	/// </summary>
	public T MakeSqlRequest(SqliteDataReader reader)
	{
		this.reader = reader;
		model = new T();
		for (column = 0; column < setters.Count; column++)
		{
			setters[column]();
		}
		return model;
	}
}
