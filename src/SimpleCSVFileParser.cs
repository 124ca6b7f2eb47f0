using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Reads comma-separated text, one record a line, into objects.
/// </summary>
public static class SimpleCSVFileParser
{
	/// <summary>
	/// Gives one T a data row, from dataRowStart to dataRowEnd, filled from the columns dataColStart
	/// to dataColEnd: each header of headerRow, renamed through headerFieldRenameTable where listed
	/// there, names a property of T, and the cell is converted to its type. -1 as an end means the
	/// last row or column. Blank rows, blank cells and headers that name no property are skipped.
	/// </summary>
	public static T[] ToObject<T>(string text, int headerRow, int dataColStart, int dataRowStart, int dataRowEnd, int dataColEnd, Dictionary<string, string> headerFieldRenameTable) where T : new()
	{
		string[] rows = text.Split('\n');
		string[] headers = rows[headerRow].Split(',');
		PropertyInfo[] properties = new PropertyInfo[headers.Length];
		for (int col = 0; col < headers.Length; ++col)
		{
			string header = headers[col].Trim();
			string renamed;
			if (headerFieldRenameTable != null && headerFieldRenameTable.TryGetValue(header, out renamed))
			{
				header = renamed;
			}
			properties[col] = typeof(T).GetProperty(header);
		}

		int rowEnd = (dataRowEnd < 0) ? rows.Length - 1 : Math.Min(dataRowEnd, rows.Length - 1);
		int colEnd = (dataColEnd < 0) ? headers.Length - 1 : Math.Min(dataColEnd, headers.Length - 1);
		List<T> objects = new List<T>();
		for (int row = dataRowStart; row <= rowEnd; ++row)
		{
			if (string.IsNullOrWhiteSpace(rows[row]))
			{
				continue;
			}
			string[] cells = rows[row].Split(',');
			T obj = new T();
			for (int col = dataColStart; col <= colEnd && col < cells.Length; ++col)
			{
				string cell = cells[col].Trim();
				if (properties[col] != null && cell.Length > 0)
				{
					properties[col].SetValue(obj, Convert.ChangeType(cell, properties[col].PropertyType, CultureInfo.InvariantCulture));
				}
			}
			objects.Add(obj);
		}
		return objects.ToArray();
	}
}
