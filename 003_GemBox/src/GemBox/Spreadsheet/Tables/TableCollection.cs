using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Spreadsheet.Tables;

/// <summary>
///  Represents the collection of tables in a worksheet.
/// </summary>
public sealed class TableCollection : IEnumerable<Table>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ExcelWorksheet worksheet;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly List<Table> tables;

	internal TableCollection(ExcelWorksheet worksheet)
	{
		this.worksheet = worksheet;
		tables = [];
	}

	/// <summary>
	/// Used when a worksheet is copied. Each table is rebuilt on the new worksheet with a name
	/// unique in its workbook.
	/// </summary>
	internal TableCollection(ExcelWorksheet worksheet, TableCollection originTableCollection)
		: this(worksheet)
	{
		foreach (Table originTable in originTableCollection)
			tables.Add(new(originTable, worksheet));
	}

	/// <summary>
	///  Gets the table at the specified index.
	/// </summary>
	/// <param name="index">The index of the table to get.</param>
	/// <returns>The table at the specified index.</returns>
	public Table this[int index] => tables[index];

	/// <summary>
	///  Gets the table with the specified name.
	/// </summary>
	/// <param name="name">The name of the table to get.</param>
	/// <returns>The table with the specified name.</returns>
	public Table this[string name] => tables.First(table => string.Equals(table.Name, name, StringComparison.OrdinalIgnoreCase));

	/// <summary>
	///  Gets the number of tables contained in the collection.
	/// </summary>
	public int Count => tables.Count;

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	internal bool Contains(string name)
	{
		return tables.Any(table => string.Equals(table.Name, name, StringComparison.OrdinalIgnoreCase));
	}

	internal bool TryGetTable(string name, out Table table)
	{
		table = tables.FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase));
		return table != null;
	}

	internal void Attach(Table table) => tables.Add(table);

	/// <summary>
	/// The name is captured before removal. Formulas in every table on every worksheet of the
	/// workbook are rewritten through ReplaceStructuredRef for that name, but only cells inside
	/// table ranges are visited.
	/// </summary>
	internal void RemoveTableAt(int index)
	{
		string tableName = tables[index].Name;
		tables.RemoveAt(index);

		foreach (var sheet in worksheet.Parent.Worksheets)
		{
			foreach (var table in sheet.Tables)
			{
				foreach (var cell in table.Range.cohp())
				{
					if (cell.Formula != null)
						cell.Formula = TableRefToken.ReplaceStructuredRef(cell.Formula, tableName);
				}
			}
		}
	}

	internal void ClearTables() => tables.Clear();

	/// <inheritdoc />
	public IEnumerator<Table> GetEnumerator() => tables.GetEnumerator();

	/// <summary>
	///  Creates and adds a new table.
	/// </summary>
	/// <param name="name">Unique name of the table.</param>
	/// <param name="range">
	///  Name of the range whose top left corner is the top left corner of the new Table's header row.
	/// </param>
	/// <param name="hasHeaders">
	///  <see langword="true" /> if <paramref name="range" /> contains header; otherwise, <see langword="false" />.
	/// </param>
	/// <returns>The new table.</returns>
	public Table Add(string name, string range, bool hasHeaders) => Add(name, worksheet.Cells.GetSubrange(range), hasHeaders);

	/// <summary>
	///  Creates and adds a new table.
	/// </summary>
	/// <param name="name">Unique name of the table.</param>
	/// <param name="range">
	///  Top left corner of <paramref name="range" /> is the top left corner of the new Table's header row.
	/// </param>
	/// <param name="hasHeaders">
	///  <see langword="true" /> if <paramref name="range" /> contains header; otherwise, <see langword="false" />.
	/// </param>
	/// <returns>The new table.</returns>
	/// <exception cref="System.ArgumentNullException">
	///	 The value of the parameter <paramref name="range" /> is <see langword="null"/>.
	/// </exception>
	public Table Add(string name, CellRange range, bool hasHeaders)
	{
		// The name must not match any table or defined name anywhere in the workbook, not just on
		// this worksheet.
		TableHelpers.ValidateTableName(name);
		if (range is null)
			throw new ArgumentNullException(nameof(range));
		else if (range.Parent != worksheet)
			throw new ArgumentException($"Value of {nameof(range)} parameter must be of the same worksheet as {nameof(TableCollection)} parent {nameof(ExcelWorksheet)}.");

		if (TableHelpers.HasTableNamed(worksheet.Parent, name))
			throw new InvalidOperationException("A table with the specified name '" + name + "' already exists in the workbook.");
		else if (worksheet.Parent.DefinedNames[name] != null)
			throw new InvalidOperationException("A defined name with the specified name '" + name + "' already exists in the workbook.");

		if (!hasHeaders)
		{
			// Without headers, a blank row is inserted at the top of the range and the range grows
			// by one, so every new table has a header row. Example: A1:C5 becomes A1:C6, with the
			// data moved to rows 2 to 6.
			range.Parent.Cells.GetSubrangeRelative(range.FirstRowIndex, range.FirstColumnIndex, range.Width, 1)
				.Insert(InsertShiftDirection.Down);

			range = range.Parent.Cells.GetSubrangeRelative(range.FirstRowIndex, range.FirstColumnIndex, range.Width, range.Height + 1);
		}

		Table table = new(name, range, true);
		tables.Add(table);

		// Each column is added before its name is reassigned, because the setter needs the
		// column's Index. The self-assignment writes the result of TableHelpers.JoinHeadersExcept
		// back into the header cell.
		for (int i = 0; i < range.Width; i++)
		{
			var column = new TableColumn(table);
			table.Columns.AddColumn(column);
			column.Name = column.Name;
		}

		table.GetRangeWithoutTotals().Filter(true);
		return table;
	}

	/// <summary>
	///  Removes a table at the specified index using the specified direction adjust the worksheet cells.
	/// </summary>
	/// <param name="index">Index of the table to remove.</param>
	/// <param name="direction">Direction to adjust the worksheet cells.</param>
	public void RemoveAt(int index, RemoveShiftDirection direction) => Remove(this[index], direction);

	/// <summary>
	///  Removes a table using the specified direction to adjust the worksheet cells.
	/// </summary>
	/// <param name="table">Table to remove.</param>
	/// <param name="direction">Direction to adjust the worksheet cells.</param>
	public bool Remove(Table table, RemoveShiftDirection direction)
	{
		if (table is null)
			throw new ArgumentNullException(nameof(table));
		else if (!tables.Contains(table))
			return false;

		table.Range.Remove(direction);
		return true;
	}
}
