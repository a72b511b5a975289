namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies when CSV quote character in the cell value is escaped.
	/// </summary>
	public enum CsvQuoteMode
	{
		/// <summary>
		/// Quote character in the cell value will be escaped as specified by the delimiter.
		/// </summary>
		Default,

		/// <summary>
		/// Quote character in the cell value will be always escaped by quoting the whole cell value.
		/// </summary>
		Always,

		/// <summary>
		/// Quote character in the cell value will be escaped by quoting the whole cell value, but only if the cell contains text value or defined delimiter.
		/// </summary>
		OnlyText,
	}
}
