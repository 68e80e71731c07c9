// Stand-in for the SQLite plug-in's DataRow: one result row, read by column name.
using System;
using System.Collections.Generic;

public class DataRow
{
	private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

	/// <summary>A missing column throws KeyNotFoundException. A repeated column name keeps the last value.</summary>
	public object this[string column]
	{
		get { return values[column]; }
		internal set { values[column] = value; }
	}
}
