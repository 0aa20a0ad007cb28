using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

/// <summary>
/// Runs statements against the database, one connection a call. Values always go as parameters;
/// a failure throws.
/// </summary>
public sealed class ServiceCall
{
	private readonly string connectionString;

	public ServiceCall(string connectionString)
	{
		this.connectionString = connectionString;
	}

	/// <summary>
	/// Inserts the record into the table.
	/// </summary>
	public void gu(string table, DataObject record)
	{
		List<string> names = new List<string>();
		List<string> values = new List<string>();
		for (int i = 0; i < record.Fields.Count; i++)
		{
			names.Add(record.Fields[i].Key);
			values.Add("@p" + i);
		}
		Run("INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", values) + ")", record);
	}

	/// <summary>
	/// Sets the record's fields on the rows that match every condition (all rows when there are none).
	/// </summary>
	public void gu(string table, DataObject record, ColumnList2 where)
	{
		List<string> assignments = new List<string>();
		for (int i = 0; i < record.Fields.Count; i++)
		{
			assignments.Add(record.Fields[i].Key + " = @p" + i);
		}
		Run("UPDATE " + table + " SET " + string.Join(", ", assignments) + QueryRunner.Where(where), record);
	}

	internal DataTable Fill(string sql)
	{
		using (SqliteConnection connection = Open())
		using (SqliteCommand command = new SqliteCommand(sql, connection))
		using (SqliteDataReader reader = command.ExecuteReader())
		{
			DataTable table = new DataTable();
			table.Load(reader);
			return table;
		}
	}

	internal void Execute(string sql)
	{
		Run(sql, new DataObject());
	}

	private void Run(string sql, DataObject record)
	{
		using (SqliteConnection connection = Open())
		using (SqliteCommand command = new SqliteCommand(sql, connection))
		{
			for (int i = 0; i < record.Fields.Count; i++)
			{
				command.Parameters.AddWithValue("@p" + i, record.Fields[i].Value.Value);
			}
			command.ExecuteNonQuery();
		}
	}

	private SqliteConnection Open()
	{
		SqliteConnection connection = new SqliteConnection(connectionString);
		connection.Open();
		return connection;
	}
}
