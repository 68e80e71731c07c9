// Stand-in for the SQLite plug-in's SqliteException: every SQLite error reaches the game as this type.
using System;

public class SqliteException : Exception
{
	public SqliteException(string message) : base(message) { }

	public SqliteException(string message, Exception innerException) : base(message, innerException) { }
}
