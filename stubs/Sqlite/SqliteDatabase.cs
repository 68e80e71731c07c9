// Stand-in for the SQLite plug-in's SqliteDatabase: hands the work on to Microsoft.Data.Sqlite.
using System;
using System.Data.Common;
using Microsoft.Data.Sqlite;

public class SqliteDatabase
{
	private SqliteConnection connection;

	/// <summary>Opens the database file, creating it when it is missing. Connections are not pooled, so a closed file can be deleted or copied over.</summary>
	public void Open(string path)
	{
		try
		{
			connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
			connection.Open();
		}
		catch (Exception ex) when (ex is DbException || ex is InvalidOperationException || ex is ArgumentException)
		{
			connection = null;
			throw new SqliteException(ex.Message, ex);
		}
	}

	public void Close()
	{
		if (connection != null)
		{
			connection.Dispose();
			connection = null;
		}
	}

	/// <summary>Runs any statement; one that returns no rows gives an empty table.</summary>
	public DataTable ExecuteQuery(string query)
	{
		if (connection == null)
		{
			throw new SqliteException("The database is not open.");
		}
		try
		{
			using (SqliteCommand command = new SqliteCommand(query, connection))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				return new DataTable(reader);
			}
		}
		catch (Exception ex) when (ex is DbException || ex is InvalidOperationException)
		{
			throw new SqliteException(ex.Message, ex);
		}
	}
}
