using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet.Tables;

/// <summary>
///  Represents a column in a table.
/// </summary>
public sealed class TableColumn
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] TotalsRowFunction totalsRowFunction;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] string coreName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] object tag;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly Table parent;
	internal TableColumn(Table parent) => this.parent = parent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal object Tag
	{
		get => tag;

		set => tag = value;
	}

	/// <summary>
	///  Gets the table that owns a column.
	/// </summary>
	public Table Parent => parent;

	/// <summary>
	/// Last cell of the column. It is the totals cell only when the table has a totals row, and
	/// callers check that first.
	/// </summary>
	internal ExcelCell GetTotalsCell() => Range[Range.Height - 1, 0];

	/// <summary>
	///  Gets the core column name without trying to read table header row.
	/// </summary>
	public string NameCore => coreName;

	internal void SetCoreName(string value) => coreName = value;

	/// <summary>
	///  Gets this column's index within the columns collection that owns it.
	/// </summary>
	public int Index => Parent.Columns.IndexOfColumn(this);

	/// <summary>
	///  Gets the cell range of the column.
	/// </summary>
	public CellRange Range => Parent.Range.GetSubrangeRelative(0, Index, 1, Parent.Range.Height);

	/// <summary>
	///  Gets the data cell range of the column.
	/// </summary>
	public CellRange DataRange
	{
		get
		{
			int firstRowIndex = Parent.HasHeaderRow ? 1 : 0;

			int height = Range.Height
				- (Parent.HasTotalsRow ? 1 : 0)
				- firstRowIndex;

			return Range.GetSubrangeRelative(firstRowIndex, 0, Range.Width, height);
		}
	}

	/// <summary>
	///  Gets or sets the column name.
	/// </summary>
	/// <value>The column name.</value>
	/// <exception cref="System.ArgumentException">
	///	 The value in <see langword="set" />ter is <see langword="null" />,
	///	 the empty string, contains only whitespace or the value has already been used by another column.
	/// </exception>
	public string Name
	{
		get
		{
			// With a header row the name is always the header cell text. Otherwise it is the
			// stored name, computed once on first read.
			if (Parent.HasHeaderRow)
				return TableHelpers.GetCellText(Range[0, 0]);
			else
				return coreName ??= TableHelpers.JoinHeadersExcept(Parent, Index, null);
		}
		[param: System.Diagnostics.CodeAnalysis.AllowNull]
		set
		{
			if (Parent.HasHeaderRow)
				Range[0, 0].Value = TableHelpers.JoinHeadersExcept(Parent, Index, value);
			else
				coreName = Index < 0 ? value : TableHelpers.JoinHeadersExcept(Parent, Index, value);
		}
	}

	/// <summary>
	///  Gets or sets the totals row function.
	/// </summary>
	/// <value>
	///  <see cref="GemBox.Spreadsheet.Tables.TotalsRowFunction" /> enumeration value determining
	///  which function to use for the totals row formula in this column.
	///  <br />
	///  The default value is <see cref="GemBox.Spreadsheet.Tables.TotalsRowFunction.None"/>.
	/// </value>
	public TotalsRowFunction TotalsRowFunction
	{
		get => totalsRowFunction;
		set
		{
			if (!Parent.HasTotalsRow)
				throw new InvalidOperationException("Cannot set functions to the Totals Row since the table '" + Parent.Name + "' does not contain the Totals row.");

			// The value is stored first. None clears the cell, Custom leaves the existing formula
			// in place, and other values write SUBTOTAL with the enum's integer value, such as
			// SUBTOTAL(n,Table1[Sales]).
			switch (totalsRowFunction = value)
			{
				case TotalsRowFunction.None: GetTotalsCell().Formula = null; break;
				case TotalsRowFunction.Custom: break;
				default: GetTotalsCell().Formula = string.Format(CultureInfo.InvariantCulture, "=SUBTOTAL({0},{1}[{2}])", (int)totalsRowFunction, Parent.Name, Name); break;
			}
		}
	}

	/// <summary>
	///  Gets or sets the totals row formula.
	/// </summary>
	/// <value>A <see cref="string" /> which is a valid Excel formula.</value>
	/// <exception cref="System.InvalidOperationException">
	///  Column does not contain the Totals row, first required to set <see cref="Table.HasTotalsRow"/> to <see langword="true" /> .
	/// </exception>
	public string TotalsRowFormula
	{
		get
		{
			if (!Parent.HasTotalsRow)
				return null;

			// Drops the first character, the leading '=' added by the setter. Returns null rather
			// than throwing when there is no totals row.
			return GetTotalsCell().Formula?.Substring(1);
		}
		set
		{
			if (!Parent.HasTotalsRow)
				throw new InvalidOperationException("Cannot set formulas to the Totals Row since the table '" + Parent.Name + "' does not contain the Totals row.");

			if (string.IsNullOrEmpty(value))
			{
				totalsRowFunction = TotalsRowFunction.None;
				GetTotalsCell().Formula = null;
			}
			else
			{
				totalsRowFunction = TotalsRowFunction.Custom;
				// Example: "SUM(B2:B9)" is stored as "=SUM(B2:B9)". An empty value resets the
				// function to None.
				GetTotalsCell().Formula = value[0] == '=' ? value : "=" + value;
			}
		}
	}

	/// <summary>
	/// Changes only the stored function and leaves the totals cell alone.
	/// </summary>
	internal void SetTotalsFunction(TotalsRowFunction value) => totalsRowFunction = value;
}
