namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the part of the header or footer to append text to.
	/// </summary>
	public enum HeaderFooterAlignment
	{
		/// <summary>
		/// The left part of the header or footer.
		/// </summary>
		Left,

		/// <summary>
		/// The center part of the header or footer.
		/// </summary>
		Center,

		/// <summary>
		/// The right part of the header or footer.
		/// </summary>
		Right
	}
}
