using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Spreadsheet.Tables;

/// <summary>
///  Represents the collection of columns in a table.
/// </summary>
public sealed class TableColumnCollection : IEnumerable<TableColumn>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly Table table;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly List<TableColumn> columns;
	internal TableColumnCollection(Table owner)
	{
		table = owner;
		columns = [];
	}

	/// <summary>
	///  Gets the number of columns contained in the collection.
	/// </summary>
	public int Count => columns.Count;

	/// <summary>
	///  Gets the table column object at the specified index.
	/// </summary>
	/// <value>The table column object at the specified index.</value>
	public TableColumn this[int index] => columns[index];

	/// <summary>
	///  Gets the table column object with the specified name.
	/// </summary>
	/// <value>The table column object with the specified name.</value>
	/// <remarks>
	///  Column names are case-insensitive.
	/// </remarks>
	public TableColumn this[string name] => columns.First(column => string.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase));

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	internal void CopyFrom(TableColumnCollection value)
	{
		foreach (TableColumn originColumn in value)
		{
			TableColumn targetColumn = new(table);

			// With a header row, names come from the header cells, so they are set only when there
			// is none. This happens before Add, so the raw name is kept.
			if (!table.HasHeaderRow)
				targetColumn.Name = originColumn.Name;

			columns.Add(targetColumn);

			// Functions are set after Add, because writing the totals cell needs the column's
			// Index. For Custom, the formula is copied afterwards.
			if (table.HasTotalsRow && originColumn.TotalsRowFunction != TotalsRowFunction.None)
			{
				targetColumn.TotalsRowFunction = originColumn.TotalsRowFunction;

				if (originColumn.TotalsRowFunction == TotalsRowFunction.Custom)
					targetColumn.TotalsRowFormula = originColumn.TotalsRowFormula;
			}
		}
	}

	internal void AddColumn(TableColumn column) => columns.Add(column);

	internal int IndexOfColumn(TableColumn column) => columns.IndexOf(column);

	internal bool TryGetColumn(string name, out TableColumn column)
	{
		foreach (TableColumn file in columns)
		{
			if (name.Equals(file.Name, StringComparison.OrdinalIgnoreCase))
			{
				column = file;
				return true;
			}
		}

		column = null;
		return false;
	}

	internal void InsertColumns(int index, int count)
	{
		columns.InsertRange(index, Enumerable.Range(0, count).Select(CreateColumn));

		// Names are assigned only after every new column is in the list, so each Index is valid.
		while (count-- > 0)
		{
			TableColumn newColumn = columns[index++];
			newColumn.Name = newColumn.Name;
		}
	}

	internal void RemoveColumns(int index, int count)
	{
		// The removed span may start left of the table. Example: index -2 with count 5 becomes
		// index 0 with count 3. Count is also trimmed to the end of the list.
		if (index < 0)
		{
			count += index;
			index = 0;
		}

		if (count > columns.Count - index)
			count = columns.Count - index;

		if (count > 0)
			columns.RemoveRange(index, count);
	}

	/// <inheritdoc />
	public IEnumerator<TableColumn> GetEnumerator() => columns.GetEnumerator();

	/// <summary>
	///  Appends a new column to the end of the collection.
	/// </summary>
	/// <returns>The table column object for the new column.</returns>
	public TableColumn Add() => Insert(Count);

	/// <summary>
	///  Inserts a new column at the specified index.
	/// </summary>
	/// <param name="index">The index of the <see cref="GemBox.Spreadsheet.Tables.TableColumn" />.</param>
	/// <returns>The table column object for the new column.</returns>
	public TableColumn Insert(int index)
	{
		if (index > Count)
			throw new ArgumentOutOfRangeException(nameof(index));

		CellRange tableRange = table.Range;

		// Suspending updates stops OnRangeInserted from adding a second column for the same cells.
		// The finally block clears the flag even if the insert throws.
		table.SetUpdatesSuspended(true);
		try
		{
			// Insert a new cell range.
			tableRange.Parent.Cells.GetSubrangeRelative(tableRange.FirstRowIndex, tableRange.FirstColumnIndex + index, 1, tableRange.Height)
				.Insert(InsertShiftDirection.Right);
		}
		finally
		{
			table.SetUpdatesSuspended(false);
		}

		table.ResizeRange(1, 0);

		// Add a new column.
		TableColumn newColumn = new(table);
		columns.Insert(index, newColumn);

		// Update the column name to create it.
		newColumn.Name = null;

		return newColumn;
	}

	/// <summary>
	///  Removes the column at the specified index from the collection.
	/// </summary>
	/// <param name="index">The index of the <see cref="GemBox.Spreadsheet.Tables.TableColumn" />.</param>
	public void RemoveAt(int index)
	{
		// Suspended for the same reason as in Insert. The range shrinks before the column leaves
		// the list.
		table.SetUpdatesSuspended(true);
		try
		{
			// Remove the cell range.
			columns[index].Range.Remove(RemoveShiftDirection.Left);
		}
		finally
		{
			table.SetUpdatesSuspended(false);
		}

		table.ResizeRange(-1, 0);

		// Remove the column.
		columns.RemoveAt(index);
	}

	/// <summary>
	///  Removes the specified column from the collection.
	/// </summary>
	/// <param name="column">The column to remove.</param>
	public bool Remove(TableColumn column)
	{
		ArgumentGuard.ThrowIfNull(column, nameof(column));

		int index = columns.IndexOf(column);
		if (index < 0)
			return false;

		RemoveAt(index);
		return true;
	}

	TableColumn CreateColumn(int index) => new(table);
}
