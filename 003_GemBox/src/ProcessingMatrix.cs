/*
 * Grid that resolves a value for each cell from four layers: a default, a value per column, a
 * value per row, and a value per individual cell. A byte per cell records which layer applies, and
 * the mode chosen at construction limits which layers may be set. Getters fall back to the default
 * when a layer entry is null. ParseRanges turns a textual index list into a flag array.
 */
using System;
using System.Collections.Generic;

internal class ProcessingMatrix
{
	/// <summary>
	/// Mode 0 allows only per-column values, 1 only per-row values, and 2 allows all three kinds;
	/// any other constructor argument leaves 0.
	/// </summary>
	protected internal int mode;

	protected internal int rowCount;

	protected internal int columnCount;

	/// <summary>
	/// Cell state: 0 default, 1 per-column value, 2 per-row value, 3 per-cell value. Setters only
	/// raise a state, so a cell keeps the most specific layer set so far.
	/// </summary>
	protected internal byte[][] cells;

	protected internal object defaultValue;

	/// <summary>
	/// Indexed by column despite the name; columnValues is indexed by row.
	/// </summary>
	protected internal object[] rowValues;

	protected internal object[] columnValues;

	protected internal Dictionary<string, object> namedValues;

	public ProcessingMatrix(int rows, int columns, byte variable)
	{
		rowCount = rows;
		columnCount = columns;
		cells = new byte[rows][];
		for (int i = 0; i < rows; i++)
		{
			cells[i] = new byte[columns];
		}
		switch (variable)
		{
		case 0:
			mode = 0;
			break;
		case 1:
			mode = 1;
			break;
		case 2:
			mode = 2;
			break;
		default:
			break;
		}
	}

	public virtual ProcessingMatrix Clone()
	{
		return (ProcessingMatrix)CloneObject();
	}

	/// <summary>
	/// The stored values themselves are shared with the source; only the grid, the two arrays and
	/// the dictionary are new.
	/// </summary>
	public virtual object CloneObject()
	{
		ProcessingMatrix obj;
		try
		{
			obj = (ProcessingMatrix)MemberwiseClone();
		}
		catch (Exception)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535683503));
		}
		obj.cells = new byte[rowCount][];
		for (int i = 0; i < rowCount; i++)
		{
			obj.cells[i] = new byte[columnCount];
		}
		for (int j = 0; j < rowCount; j++)
		{
			for (int k = 0; k < columnCount; k++)
			{
				obj.cells[j][k] = cells[j][k];
			}
		}
		if (rowValues != null)
		{
			obj.rowValues = new object[columnCount];
			for (int m = 0; m < columnCount; m++)
			{
				obj.rowValues[m] = rowValues[m];
			}
		}
		if (columnValues != null)
		{
			obj.columnValues = new object[rowCount];
			for (int l = 0; l < rowCount; l++)
			{
				obj.columnValues[l] = columnValues[l];
			}
		}
		if (namedValues != null)
		{
			obj.namedValues = new Dictionary<string, object>();
			Dictionary<string, object>.KeyCollection.Enumerator enumerator = namedValues.Keys.GetEnumerator();
			while (enumerator.MoveNext())
			{
				obj.namedValues[enumerator.Current] = namedValues[enumerator.Current];
			}
		}
		return obj;
	}

	public virtual void Rotate(ElementState newSize)
	{
		byte[][] array = new byte[rowCount][];
		// size is newSize with width and height swapped, giving the dimensions before rotation;
		// old cell (i, j) moves to row j, column H − 1 − i, so in a 2-row grid (0,0) goes to
		// (0,1).
		ElementState size = new ElementState(newSize.Height, newSize.Width);
		for (int i = 0; i < size.Height; i++)
		{
			for (int j = 0; j < size.Width; j++)
			{
				int newRow = j;
				int newColumn = size.Height - i - 1;
				array[newRow * newSize.Width + newColumn] = cells[i * size.Width + j];
			}
		}
		cells = array;
		if (columnValues != null)
		{
			object[] array2 = new object[rowCount];
			for (int k = 0; k < size.Height; k++)
			{
				for (int l = 0; l < size.Width; l++)
				{
					int newRow = l;
					int newColumn = size.Height - k - 1;
					array2[newRow * newSize.Width + newColumn] = columnValues[k * size.Width + l];
				}
			}
			columnValues = array2;
		}
		if (namedValues == null || namedValues.Count <= 0)
		{
			return;
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		System.Collections.IEnumerator enumerator = namedValues.Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			string key = (string)enumerator.Current;
			object value = namedValues[key];
			int rowMarker = key.IndexOf('t');
			int columnMarker = key.IndexOf('c');
			int index = int.Parse(key.Substring(rowMarker + 1, columnMarker - rowMarker - 1));
			int column = index % size.Width;
			int row = index / size.Width;
			int newRow;
			int newColumn;
			newRow = column;
			newColumn = size.Height - row - 1;
			int newIndex = newColumn + newRow * newSize.Width;
			dictionary[StringTable.GetLabel(-535599838) + newIndex.ToString() + key.Substring(columnMarker)] = value;
		}
		namedValues = dictionary;
	}

	public virtual void SetDefaultValue(object value)
	{
		defaultValue = value;
	}

	public virtual object GetDefaultValue()
	{
		return defaultValue;
	}

	public virtual void SetRowValue(int column, object value)
	{
		if (mode == 1)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535683474) + value + StringTable.GetLabel(-535682676));
		}
		if (rowValues == null)
		{
			rowValues = new object[columnCount];
		}
		// In mode 2, after SetColumnValue(0, x), SetRowValue(1, y) leaves cell [0][1] at state 2,
		// so it still reads x while the other rows of column 1 read y.
		for (int i = 0; i < rowCount; i++)
		{
			if (cells[i][column] < 1)
			{
				cells[i][column] = 1;
			}
		}
		rowValues[column] = value;
	}

	public virtual object GetRowValue(int column)
	{
		if (mode == 1)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535682562));
		}
		// A never-set or null entry falls back to the default rather than failing.
		if (rowValues == null || rowValues[column] == null)
		{
			return GetDefaultValue();
		}
		return rowValues[column];
	}

	public virtual void SetColumnValue(int row, object value)
	{
		if (mode == 0)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535683474) + value + StringTable.GetLabel(-535682796));
		}
		if (columnValues == null)
		{
			columnValues = new object[rowCount];
		}
		for (int i = 0; i < columnCount; i++)
		{
			if (cells[row][i] < 2)
			{
				cells[row][i] = 2;
			}
		}
		columnValues[row] = value;
	}

	public virtual object GetColumnValue(int row)
	{
		if (mode == 0)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535682562));
		}
		if (columnValues == null || columnValues[row] == null)
		{
			return GetDefaultValue();
		}
		return columnValues[row];
	}

	public virtual void SetNamedValue(int row, int column, object value)
	{
		if (mode != 2)
		{
			string text = StringTable.GetLabel(-535683474) + value + StringTable.GetLabel(-535682746);
			switch (mode)
			{
			case 0:
				text += StringTable.GetLabel(-535682897);
				break;
			case 1:
				text += StringTable.GetLabel(-535682713);
				break;
			}
			throw new InvalidOperationException(text);
		}
		if (namedValues == null)
		{
			namedValues = new Dictionary<string, object>();
		}
		// Per-cell values always win; the key combines row and column so each cell has its own
		// entry.
		cells[row][column] = 3;
		namedValues[StringTable.GetLabel(-535599838) + row + StringTable.GetLabel(-535599662) + column] = value;
	}

	public virtual object GetNamedValue(int row, int column)
	{
		if (mode != 2)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535682562));
		}
		return GetValueAt(row, column);
	}

	protected internal virtual object GetValueAt(int row, int column)
	{
		// GetNamedValue reads through here for any state, so in mode 2 it returns whichever layer
		// applies to the cell.
		return cells[row][column] switch
		{
			0 => GetDefaultValue(), 
			1 => GetRowValue(column), 
			2 => GetColumnValue(row), 
			3 => namedValues[StringTable.GetLabel(-535599838) + row + StringTable.GetLabel(-535599662) + column], 
			_ => throw new ArgumentException(StringTable.GetLabel(-535682825)), 
		};
	}

	public virtual byte GetCellState(int row, int column)
	{
		return cells[row][column];
	}

	public virtual bool HasRowValue(int column)
	{
		if (rowValues == null || rowValues[column] == null)
		{
			return false;
		}
		return true;
	}

	public virtual bool HasColumnValue(int row)
	{
		if (columnValues == null || columnValues[row] == null)
		{
			return false;
		}
		return true;
	}

	public virtual bool HasNamedValue(int row, int column)
	{
		if (namedValues == null || !namedValues.TryGetValue(StringTable.GetLabel(-535599838) + row + StringTable.GetLabel(-535599662) + column, out object value) || value == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Parses a list such as "x1,3-5" into flags of length offset; the first character is skipped,
	/// commas separate items, and a dash marks every index between its two ends.
	/// </summary>
	public static bool[] ParseRanges(string range, int offset)
	{
		int length = range.Length;
		int number = -1;
		char c = range[0];
		int previous = -1;
		bool isRange = false;
		bool[] array = new bool[offset];
		for (int i = 1; i < length; i++)
		{
			c = range[i];
			if (char.IsDigit(c))
			{
				if (number == -1)
				{
					number = 0;
				}
				number = number * 10 + (c - 48);
				continue;
			}
			// A separator must follow a number, only digits, commas and dashes are accepted, and
			// each number must lie in 0 to offset − 1.
			if (number == -1 || (c != ',' && c != '-'))
			{
				throw new ArgumentException(StringTable.GetLabel(-535683050) + range);
			}
			if (number < 0 || number >= offset)
			{
				throw new ArgumentException(StringTable.GetLabel(-535683027) + range + StringTable.GetLabel(-535683003) + number);
			}
			if (c == ',')
			{
				if (isRange)
				{
					// Closing a range marks the indices strictly between its ends; both ends are
					// marked by the shared step below, and a reversed range such as 5-2 marks only
					// its ends.
					for (int j = previous + 1; j < number; j++)
					{
						array[j] = true;
					}
				}
				isRange = false;
			}
			else
			{
				isRange = true;
			}
			array[number] = true;
			previous = number;
			number = -1;
		}
		// The last number is checked after the loop, so a trailing separator as in "x1," fails
		// here. Trace for "x1,3-5" with offset 6: 1 is marked, 3 opens a range, 5 closes it and 4
		// is filled, giving flags at 1, 3, 4 and 5.
		if (number < 0 || number >= offset)
		{
			throw new ArgumentException(StringTable.GetLabel(-535683027) + range + StringTable.GetLabel(-535683003) + number);
		}
		if (isRange)
		{
			for (int k = previous + 1; k < number; k++)
			{
				array[k] = true;
			}
		}
		array[number] = true;
		return array;
	}
}
