using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

/// <summary>
/// One SQL text run on a SQLConnection with named ":name" parameters. The parameters stay set
/// across execute calls, so a statement can be run again with some of them changed.
/// </summary>
public class SQLStatement
{
	public SQLConnection sqlConnection;

	public string text;

	/// <summary>
	/// Keyed with the colon, e.g. ":playerId". A name in the text with no value binds NULL, a
	/// bool binds 1 or 0, and a value whose name is not in the text is ignored.
	/// </summary>
	public Dictionary<string, object> parameters = new Dictionary<string, object>();

	/// <summary>
	/// Not used: rows always come back as DataRow.
	/// </summary>
	public Type itemClass;

	private DataTable result;

	/// <summary>
	/// Runs the text; any SQLite error is thrown as SqliteException.
	/// </summary>
	public virtual void execute()
	{
		result = null;
		if (sqlConnection == null || sqlConnection.connection == null)
		{
			throw new SqliteException("The statement has no open connection.");
		}
		try
		{
			using (SqliteCommand command = new SqliteCommand(text, sqlConnection.connection))
			{
				foreach (Match name in Regex.Matches(text, @":\w+"))
				{
					if (!command.Parameters.Contains(name.Value))
					{
						object value;
						parameters.TryGetValue(name.Value, out value);
						command.Parameters.AddWithValue(name.Value, value ?? DBNull.Value);
					}
				}
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					result = new DataTable(reader);
				}
			}
		}
		catch (Exception ex) when (ex is DbException || ex is InvalidOperationException)
		{
			throw new SqliteException(ex.Message, ex);
		}
	}

	/// <summary>
	/// The rows of the last execute; empty for a statement that returns none.
	/// </summary>
	public virtual DataTable getResult()
	{
		return result;
	}
}
