namespace GemBox.Spreadsheet.WinFormsUtilities
{
	/// <summary>
	/// Specifies the direction of searching.
	/// </summary>
	public enum SearchingDirection
	{
		/// <summary>
		/// Searching from top to bottom.
		/// </summary>
		TopToBottom = 0,

		/// <summary>
		/// Searching from bottom to top
		/// </summary>
		BottomToTop = 1
	}
}
