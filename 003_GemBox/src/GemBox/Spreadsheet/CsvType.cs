namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the CSV format.
	/// </summary>
	public enum CsvType
	{
		/// <summary>
		/// Comma delimited file.
		/// </summary>
		CommaDelimited,

		/// <summary>
		/// Semicolon delimited file.
		/// </summary>
		SemicolonDelimited,

		/// <summary>
		/// Tab delimited file.
		/// </summary>
		TabDelimited
	}
}
