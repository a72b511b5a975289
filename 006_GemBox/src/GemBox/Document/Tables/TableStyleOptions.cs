namespace GemBox.Document.Tables
{
	using System;

	/// <summary>
	/// Specifies which special table formatting sections are applied to a table to which this style is applied.
	/// </summary>
	[Flags]
	public enum TableStyleOptions
	{
		/// <summary>
		/// No formatting is applied to a table to which this style is applied.
		/// </summary>
		None = 0,

		/// <summary>
		/// Conditional formatting is applied to the first row.
		/// </summary>
		FirstRow = 1 << 0,

		/// <summary>
		/// Conditional formatting is applied to the last row.
		/// </summary>
		LastRow = 1 << 1,

		/// <summary>
		/// Conditional formatting is applied to the first column.
		/// </summary>
		FirstColumn = 1 << 2,

		/// <summary>
		/// Conditional formatting is applied to the last column.
		/// </summary>
		LastColumn = 1 << 3,

		/// <summary>
		/// Conditional formatting is applied to banded rows.
		/// </summary>
		BandedRows = 1 << 4,

		/// <summary>
		/// Conditional formatting is applied to banded columns.
		/// </summary>
		BandedColumns = 1 << 5,

		/// <summary>
		/// Conditional formatting is applied to all parts of a table.
		/// </summary>
		All = FirstRow | LastRow | FirstColumn | LastColumn | BandedRows | BandedColumns
	}
}
