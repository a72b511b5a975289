using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Spreadsheet.Tables;

/// <summary>
///  Represents a table in a worksheet.
/// </summary>
public sealed class Table
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] CellRange tableRange;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] bool hasTotalsRow;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] bool hasHeaderRow;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] AutoFilter filter;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] SortState sortState;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] bool hideFilterButtons;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] TableAlternativeText alternativeText;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] object tag;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] bool updatesSuspended;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly string tableName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly TableColumnCollection columns;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly TableRowCollection rows;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] BuiltInTableStyleName builtInStyle;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] TableStyleOptions styleOptions;
	internal Table(string name, CellRange range, bool hasHeaderRow)
	{
		tableName = name;
		tableRange = range;
		this.hasHeaderRow = hasHeaderRow;

		columns = new(this);
		rows = new(this);
	}

	/// <summary>
	/// The flags and range are set before Columns.CopyFrom runs, because copying names and totals
	/// functions reads HasHeaderRow, HasTotalsRow and Range. The name is made unique within the
	/// target workbook. Filter and sort state are not copied.
	/// </summary>
	internal Table(Table originTable, ExcelWorksheet targetWorksheet)
	{
		hasTotalsRow = originTable.hasTotalsRow;
		hideFilterButtons = originTable.hideFilterButtons;

		tableRange = targetWorksheet.Cells.GetSubrange(originTable.Range.Name);
		alternativeText = originTable.alternativeText?.Clone();
		hasHeaderRow = originTable.HasHeaderRow;
		tableName = TableHelpers.MakeUniqueTableName(targetWorksheet.Parent, originTable.Name);
		BuiltInStyle = originTable.BuiltInStyle;
		StyleOptions = originTable.StyleOptions;

		columns = new(this);
		Columns.CopyFrom(originTable.Columns);
		rows = new(this);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal object Tag
	{
		get => tag;

		set => tag = value;
	}

	internal bool IsUpdatesSuspended() => updatesSuspended;

	internal void SetUpdatesSuspended(bool value) => updatesSuspended = value;

	/// <summary>
	///  Gets the table name.
	/// </summary>
	public string Name => tableName;

	/// <summary>
	///  Gets the collection of columns in the table.
	/// </summary>
	public TableColumnCollection Columns => columns;

	/// <summary>
	///  Gets the collection of rows in the data part of the table.
	/// </summary>
	public TableRowCollection Rows => rows;

	/// <summary>
	///  Gets or sets the table style.
	/// </summary>
	/// <value>
	///  The table style.
	///  <br />
	///  The default value is <see cref="BuiltInTableStyleName.Custom"/>.
	/// </value>
	public BuiltInTableStyleName BuiltInStyle
	{
		get => builtInStyle;

		set => builtInStyle = value;
	}

	/// <summary>
	///  Gets or sets formatting used to customize the appearance of the table.
	/// </summary>
	/// <value>
	///  The table style options.
	///  <br />
	///  The default value is <see cref="TableStyleOptions.None"/>.
	/// </value>
	public TableStyleOptions StyleOptions
	{
		get => styleOptions;

		set => styleOptions = value;
	}

	internal bool HasSortState() => sortState != null && !sortState.ctmt();

	/// <summary>
	///  Gets the whole range whch includes the table header row, table data rows and table totals row.
	/// </summary>
	public CellRange Range => tableRange;

	/// <summary>
	///  Gets the range which includes table data rows.
	/// </summary>
	public CellRange DataRange
	{
		get
		{
			// Example: a 10-row table with header and totals rows gives a data range starting at
			// relative row 1 with height 8.
			int firstRowIndex = HasHeaderRow ? 1 : 0;

			int height = Range.Height
				- (HasTotalsRow ? 1 : 0)
				- firstRowIndex;

			return Range.GetSubrangeRelative(firstRowIndex, 0, Range.Width, height);
		}
	}

	/// <summary>
	///  Gets or sets a value that indicates whether the table has header row.
	/// </summary>
	/// <value>
	///  <see langword="true" /> if table contains header row; otherwise, <see langword="false" />.
	/// </value>
	public bool HasHeaderRow
	{
		get => hasHeaderRow;
		set
		{
			if (value == hasHeaderRow)
				return;

			if (value)
			{
				tableRange.Parent.Cells.GetSubrangeRelative(tableRange.FirstRowIndex, tableRange.FirstColumnIndex, tableRange.Width, 1)
					.Insert(InsertShiftDirection.Down);

				// Extends the range one row above tableRange's current first row, and the header
				// names are written into that first row.
				tableRange = tableRange.Parent.Cells.GetSubrangeRelative(tableRange.FirstRowIndex - 1, tableRange.FirstColumnIndex, tableRange.Width, tableRange.Height + 1);

				for (int i = 0; i < Columns.Count; i++)
					tableRange[0, i].Value = Columns[i].Name;

				hasHeaderRow = true;
			}
			else
			{
				// The flag must be cleared before the names are read. With no header row, the Name
				// setter stores into the column's own name instead of writing back into the header
				// cell that is about to be removed.
				hasHeaderRow = false;

				for (int i = 0; i < Columns.Count; i++)
					Columns[i].Name = tableRange[0, i].Value?.ToString();

				tableRange.Parent.Cells.GetSubrangeRelative(tableRange.FirstRowIndex, tableRange.FirstColumnIndex, tableRange.Width, 1)
					.Remove(RemoveShiftDirection.Up);
			}
		}
	}

	/// <summary>
	///  Gets or sets a value that indicates whether the table has totals row.
	/// </summary>
	/// <value>
	///  <see langword="true" /> if table contains totals row; otherwise, <see langword="false" />.
	/// </value>
	public bool HasTotalsRow
	{
		get => hasTotalsRow;
		set
		{
			if (value == hasTotalsRow)
				return;

			if (value)
			{
				tableRange.Parent.Cells.GetSubrangeRelative(tableRange.LastRowIndex + 1, tableRange.FirstColumnIndex, tableRange.Width, 1)
					.Insert(InsertShiftDirection.Down);

				// The label goes into the first column of the new last row, using the height after
				// the resize.
				ResizeRange(0, 1);
				Range[tableRange.Height - 1, 0].Value = "Total";
			}
			else
			{
				tableRange.Parent.Cells.GetSubrangeRelative(tableRange.LastRowIndex, tableRange.FirstColumnIndex, tableRange.Width, 1)
					.Remove(RemoveShiftDirection.Up);
			}

			// Turning the totals row off also resets every column's totals function to None.
			SetHasTotalsRow(value, resetFunctions: true);
		}
	}

	/// <summary>
	///  Gets or sets the auto filter for the table.
	/// </summary>
	public AutoFilter Filter
	{
		get => filter;
		set => ApplyFilter(value, validateRange: true);
	}

	internal void ApplyFilter(AutoFilter autoFilter, bool validateRange)
	{
		// Rows hidden by the previous filter are shown again before it is replaced or cleared.
		filter?.ShowAll();

		if (autoFilter == null)
		{
			filter = null;
			return;
		}

		// The filter must span the table's columns, from the header row through the last data row,
		// leaving out the totals row.
		if (validateRange && (autoFilter.Range.FirstRowIndex != tableRange.FirstRowIndex || autoFilter.Range.LastRowIndex != DataRange.LastRowIndex ||
			autoFilter.Range.FirstColumnIndex != tableRange.FirstColumnIndex || autoFilter.Range.LastColumnIndex != tableRange.LastColumnIndex))
		{
			throw new ArgumentException($"{nameof(autoFilter)} does not have the same range as the {typeof(Table).Name}[{tableName}] DataRange.");
		}

		if (hideFilterButtons)
		{
			// With filter buttons hidden, every column of the incoming filter hides its button
			// too.
			foreach (var column in autoFilter.Columns)
				column.HiddenAutoButton = true;
		}

		filter = autoFilter;
	}

	/// <summary>
	///  Gets the sort state for the table.
	/// </summary>
	public SortState Sort
	{
		get
		{
			// Created on first access over DataRange, so this getter never returns null.
			if (sortState == null)
				sortState = DataRange.Sort(false);

			return sortState;
		}
	}

	/// <summary>
	/// Only a non-empty Title or Description counts. Reading AlternativeText creates an empty
	/// instance, and that alone does not count.
	/// </summary>
	internal bool HasAlternativeText() => alternativeText != null && (!string.IsNullOrEmpty(alternativeText.Title) || !string.IsNullOrEmpty(alternativeText.Description));

	/// <summary>
	///  Gets the alternative text for the table.
	/// </summary>
	public TableAlternativeText AlternativeText
	{
		get
		{
			if (alternativeText == null)
				alternativeText = new();

			return alternativeText;
		}
	}

	internal void SetHasTotalsRow(bool value, bool resetFunctions)
	{
		hasTotalsRow = value;

		// resetFunctions matters only when turning the totals row off, and the cells are not
		// touched here.
		if (!value && resetFunctions)
		{
			foreach (TableColumn column in Columns)
				column.SetTotalsFunction(TotalsRowFunction.None);
		}
	}

	internal void SetSortState(SortState value) => sortState = value;

	/// <summary>
	/// Keeps the top-left corner fixed. Offsets may be negative. Filter and sort ranges are then
	/// adjusted to the new size.
	/// </summary>
	internal void ResizeRange(int widthOffset, int heightOffset)
	{
		tableRange = tableRange.Parent.Cells.GetSubrangeRelative(tableRange.FirstRowIndex, tableRange.FirstColumnIndex, tableRange.Width + widthOffset, tableRange.Height + heightOffset);

		if (widthOffset != 0)
			AdjustRanges(true, tableRange.FirstColumnIndex + 1, tableRange.FirstRowIndex, widthOffset, tableRange.Width);

		if (heightOffset != 0)
			AdjustRanges(false, tableRange.FirstColumnIndex, tableRange.FirstRowIndex + 1, heightOffset, tableRange.Height);
	}

	internal void OnRangeInserted(int column, int offset, int row, int count)
	{
		// Skipped while TableColumnCollection inserts or removes a column itself, so the column
		// list is not changed twice.
		if (IsUpdatesSuspended())
			return;

		int firstColumn = tableRange.FirstColumnIndex;
		int lastColumn = tableRange.LastColumnIndex;

		if (Range.cohz(column, offset, row, count))
		{
			if (offset > 0)
			{
				// Columns inserted at the first table column are not added as table columns. Only
				// positions strictly after it, through the last column, are added.
				if (column > firstColumn && column <= lastColumn)
					Columns.InsertColumns(column - firstColumn, offset);
			}
			else if (offset < 0 && CellRange.coig(firstColumn, lastColumn, column, column - offset - 1))
			{
				Columns.RemoveColumns(column - firstColumn, -offset);
			}

			AdjustRanges(true, column, row, offset, count);
		}
	}

	internal void OnRangeRemoved(int row, int offset, int column, int count)
	{
		if (Range.cohy(row, offset, column, count))
			AdjustRanges(false, column, row, offset, count);
	}

	void AdjustRanges(bool isColumn, int start, int index, int offset, int count)
	{
		if (isColumn)
		{
			filter?.Range.cohz(start, offset, index, count);
			filter?.Sort.Range.cohz(start, offset, index, count);
			sortState?.Range.cohz(start, offset, index, count);
		}
		else
		{
			AdjustRowRange(filter?.Range, index, offset, start, count);
			AdjustRowRange(filter?.Sort.Range, index, offset, start, count);
			AdjustRowRange(sortState?.Range, index, offset, start, count);
		}
	}

	void AdjustRowRange(CellRange range, int index, int offset, int start, int count)
	{
		if (range == null)
			return;

		// If range affect first or last row insert/remove/trim methods, adjust range.
		bool rangeAtHeader = HasHeaderRow && index == tableRange.FirstRowIndex + 1 && range.FirstRowIndex == index;
		bool rangeAtFooter = HasTotalsRow && index == tableRange.LastRowIndex - offset && range.LastRowIndex == index - 1;

		if (offset > 0 && (rangeAtHeader || rangeAtFooter) && CellRange.coig(range.FirstColumnIndex, range.LastColumnIndex, start, start + count - 1))
			range.coib(index, offset);
		else
			range.cohy(index, offset, start, count);
	}

	/// <summary>
	/// Header row plus data rows. Add applies the initial filter to this range.
	/// </summary>
	internal CellRange GetRangeWithoutTotals() => Range.GetSubrangeRelative(0, 0, Range.Width, Range.Height - (HasTotalsRow ? 1 : 0));

	internal CellRange ResolveRange(CellRange range)
	{
		// No overlap gives null. A range within the header and data rows resolves to the whole
		// table minus totals, not to the given range. Anything touching the totals row or reaching
		// outside the table throws.
		if (range.FirstRowIndex > tableRange.LastRowIndex || range.LastRowIndex < tableRange.FirstRowIndex ||
			range.FirstColumnIndex > tableRange.LastColumnIndex || range.LastColumnIndex < tableRange.FirstColumnIndex)
		{
			return null;
		}
		else if (range.FirstRowIndex >= tableRange.FirstRowIndex && range.LastRowIndex <= DataRange.LastRowIndex &&
			range.FirstColumnIndex >= tableRange.FirstColumnIndex && range.LastColumnIndex <= tableRange.LastColumnIndex)
		{
			return GetRangeWithoutTotals();
		}
		else
		{
			throw new ArgumentException("There is an intersection between the specified range and table range but not all specified range rows are table's DataRange rows.");
		}
	}

	/// <inheritdoc />
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Name=\"{0}\" Table.Range=\"{1}\"", Name, Range.Value);

	/// <inheritdoc />
	public override bool Equals(object obj) => obj is Table table && Name.Equals(table.Name, StringComparison.OrdinalIgnoreCase);

	/// <inheritdoc />
	public override int GetHashCode() => Name.GetHashCode();
}
