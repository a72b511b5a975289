namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the HTML format.
	/// </summary>
	public enum HtmlType
	{
		/// <summary>
		/// HTML.
		/// </summary>
		Html,

		/// <summary>
		/// HTML table.
		/// </summary>
		HtmlTable,

		/// <summary>
		/// MIME HTML.
		/// </summary>
		Mhtml
	}
}
