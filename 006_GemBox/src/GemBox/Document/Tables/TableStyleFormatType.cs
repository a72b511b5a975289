namespace GemBox.Document.Tables
{
	/// <summary>
	/// Specifies the type of formatting that a <see cref="TableStylePartFormatting" /> instance applies to a table style formatting section.
	/// </summary>
	public enum TableStyleFormatType
	{
		/// <summary>
		/// Conditional formatting that defines the style of all cells in an entire table that does not have any conditional formatting.
		/// </summary>
		WholeTable,

		/// <summary>
		/// Conditional formatting that defines the style of all cells in odd-numbered row bands.
		/// </summary>
		OddBandedRows,

		/// <summary>
		/// Conditional formatting that defines the style of all cells in even-numbered row bands.
		/// </summary>
		EvenBandedRows,

		/// <summary>
		/// Conditional formatting that defines the style of all cells in odd-numbered column bands.
		/// </summary>
		OddBandedColumns,

		/// <summary>
		/// Conditional formatting that defines the style of all cells in even-numbered column bands.
		/// </summary>
		EvenBandedColumns,

		/// <summary>
		/// Conditional formatting that defines the style of the first column.
		/// </summary>
		FirstColumn,

		/// <summary>
		/// Conditional formatting that defines the style of the last column.
		/// </summary>
		LastColumn,

		/// <summary>
		/// Conditional formatting that defines the style of the first row.
		/// </summary>
		FirstRow,

		/// <summary>
		/// Conditional formatting that defines the style of the last row.
		/// </summary>
		LastRow,

		/// <summary>
		/// Conditional formatting that defines the style of the cell in the upper leftmost corner of a table.
		/// </summary>
		TopLeftCell,

		/// <summary>
		/// Conditional formatting that defines the style of the cell in the upper rightmost corner of a table.
		/// </summary>
		TopRightCell,

		/// <summary>
		/// Conditional formatting that defines the style of the cell in the lower leftmost corner of a table.
		/// </summary>
		BottomLeftCell,

		/// <summary>
		/// Conditional formatting that defines the style of the cell in the lower rightmost corner of a table.
		/// </summary>
		BottomRightCell
	}
}
