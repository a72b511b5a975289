namespace GemBox.Spreadsheet
{
	using System;


	/// <summary>
	/// Specifies the options for extracting the data from the specified range.
	/// </summary>
	[Flags]
	public enum ExtractDataOptions
	{
		/// <summary>
		/// Default options value.
		/// </summary>
		None,

		/// <summary>
		/// Data extraction should be stopped when the first empty row is reached.
		/// </summary>
		StopAtFirstEmptyRow,

		/// <summary>
		/// When the empty rows are being reached, the rows after should be parsed as well.
		/// </summary>
		SkipEmptyRows,
	}
}
