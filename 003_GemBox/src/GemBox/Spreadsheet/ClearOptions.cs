using System;


namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies what part of cell to clear.
	/// </summary>
	[Flags]
	public enum ClearOptions
	{
		/// <summary>
		/// Clears cell content (value and formula).
		/// </summary>
		Content = 1,

		/// <summary>
		/// Clears cell format (style, merged range).
		/// </summary>
		Format = 2,

		/// <summary>
		/// Clears cell note.
		/// </summary>
		Comment = 4,

		/// <summary>
		/// Clears cell hyperlink.
		/// </summary>
		Hyperlink = 8,

		/// <summary>
		/// Clears cell content, style, note and hyperlink.
		/// </summary>
		All = Content | Format | Comment | Hyperlink
	}
}
