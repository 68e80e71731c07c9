// Stand-in for the SQLite plug-in's DataTable: the rows and column names of one result, typed as the game's readers cast them.
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

public class DataTable
{
	public List<string> Columns = new List<string>();

	public List<DataRow> Rows = new List<DataRow>();

	/// <summary>
	/// Reads every row. INTEGER values come back as Int32 (Int64 when too large), or as bool when
	/// the declared column type contains BOOL; REAL as double, TEXT as string, BLOB as byte[] and
	/// NULL as null.
	/// </summary>
	public DataTable(SqliteDataReader reader)
	{
		for (int i = 0; i < reader.FieldCount; i++)
		{
			Columns.Add(reader.GetName(i));
		}
		while (reader.Read())
		{
			DataRow row = new DataRow();
			for (int i = 0; i < reader.FieldCount; i++)
			{
				object value = reader.GetValue(i);
				if (value is DBNull)
				{
					value = null;
				}
				else if (value is long)
				{
					long number = (long)value;
					if (reader.GetDataTypeName(i).IndexOf("BOOL", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						value = number != 0;
					}
					else if (number >= int.MinValue && number <= int.MaxValue)
					{
						value = (int)number;
					}
				}
				row[Columns[i]] = value;
			}
			Rows.Add(row);
		}
	}
}
