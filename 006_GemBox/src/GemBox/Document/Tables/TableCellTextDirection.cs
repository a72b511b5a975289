namespace GemBox.Document.Tables
{
	/// <summary>
	/// Specifies the table cell text direction.
	/// </summary>
	public enum TableCellTextDirection
	{
		/// <summary>
		/// Text is left to right horizontal.
		/// </summary>
		LeftToRight,

		/// <summary>
		/// Text is top to bottom, rotated 90 degrees clockwise.
		/// </summary>
		TopToBottom,

		/// <summary>
		/// Text is bottom to top, rotated 90 degrees counterclockwise.
		/// </summary>
		BottomToTop,

		/// <summary>
		/// Text is top to bottom, with East Asian characters progressing left to right.
		/// </summary>
		TopToBottomEastAsian,

		/// <summary>
		/// Text is top to bottom, with East Asian characters progressing left to right, and Latin text rotated 90 degrees counterclockwise.
		/// </summary>
		TopToBottomEastAsianLeft
	}
}
