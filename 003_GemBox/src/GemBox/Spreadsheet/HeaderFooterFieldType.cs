namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the type of field used as a code in the header or footer.
	/// </summary>
	public enum HeaderFooterFieldType
	{
		/// <summary>
		/// Displays the page number.
		/// </summary>
		PageNumber,

		/// <summary>
		/// Displays the total number of pages.
		/// </summary>
		NumberOfPages,

		/// <summary>
		/// Displays the current date.
		/// </summary>
		Date,

		/// <summary>
		/// Displays the current time.
		/// </summary>
		Time,
		
		/// <summary>
		/// Displays the name of the worksheet.
		/// </summary>
		SheetName,
		
		/// <summary>
		/// Displays the name of the file.
		/// </summary>
		FileName,

		/// <summary>
		/// Displays the full path of the file.
		/// </summary>
		FilePath
	}
}
