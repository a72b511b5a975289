namespace GemBox.Spreadsheet
{
	using System;


	/// <summary>
	/// Specifies what should be copied.
	/// </summary>
	[Flags]
	public enum CopyTypes
	{
		/// <summary>
		/// Copies cells' values.
		/// </summary>
		Values = 1 << 0,

		/// <summary>
		/// Copies cells' formulas.
		/// </summary>
		Formulas = 1 << 1,

		/// <summary>
		/// Copies cells' comments.
		/// </summary>
		Comments = 1 << 2,

		/// <summary>
		/// Copies cells' hyperlinks.
		/// </summary>
		Hyperlinks = 1 << 3,

		/// <summary>
		/// Copies drawings.
		/// </summary>
		Drawings = 1 << 4,

		/// <summary>
		/// Copies cells' data validation definitions.
		/// </summary>
		Validations = 1 << 5,

		/// <summary>
		/// Copies cells' conditional formatting definitions.
		/// </summary>
		ConditionalFormats = 1 << 6,

		/// <summary>
		/// Copies cells' styles.
		/// </summary>
		Styles = 1 << 7,

		/// <summary>
		/// Copies merged ranges.
		/// </summary>
		MergedRanges = 1 << 8,

		/// <summary>
		/// Copies all of the defined parts: values, formulas, comments, hyperlinks, drawings, data validation and conditional formatting definitions, styles and merged ranges.
		/// </summary>
		Default = Values | Formulas | Comments | Hyperlinks | Drawings | Validations | ConditionalFormats | Styles | MergedRanges,

		/// <summary>
		/// Use column widths from source worksheet.
		/// </summary>
		ColumnWidths = 1 << 9,

		/// <summary>
		/// Use row heights from source worksheet.
		/// </summary>
		RowHeights = 1 << 10,
	}
}
