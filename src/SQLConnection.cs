using System;
using System.Data.Common;
using Microsoft.Data.Sqlite;

/// <summary>
/// One open SQLite database file for SQLStatement. Connections are not pooled, so a file is free
/// to be deleted or copied over once its connections are closed.
/// </summary>
public class SQLConnection
{
	private SqliteConnection _connection;

	public SQLConnection() { }

	public SQLConnection(string path)
	{
		open(path);
	}

	/// <summary>
	/// The inner connection, null before open and after close; stores test it to decide whether
	/// to reopen.
	/// </summary>
	public virtual SqliteConnection connection
	{
		get { return _connection; }
	}

	/// <summary>
	/// Opens the file, creating it when it is missing.
	/// </summary>
	public virtual void open(string path)
	{
		close();
		try
		{
			_connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
			_connection.Open();
		}
		catch (Exception ex) when (ex is DbException || ex is InvalidOperationException || ex is ArgumentException)
		{
			_connection = null;
			throw new SqliteException(ex.Message, ex);
		}
	}

	/// <summary>
	/// Safe to call twice or before open.
	/// </summary>
	public virtual void close()
	{
		if (_connection != null)
		{
			_connection.Dispose();
			_connection = null;
		}
	}
}
