#pragma warning disable
using System;

namespace External.Drawing
{
	/// <summary>
	/// Specifies the style of an XFont object.
	/// </summary>
	[Flags]
	internal enum XFontStyle
	{
		/// <summary>
		/// Specifies normal text.
		/// </summary>
		Regular = 0,

		/// <summary>
		/// Specifies bold text.
		/// </summary>
		Bold = 1,

		/// <summary>
		/// Specifies italic text.
		/// </summary>
		Italic = 2,

		/// <summary>
		/// Specifies bold and italic text.
		/// </summary>
		BoldItalic = 3,

		/// <summary>
		/// Specifies underlined text.
		/// </summary>
		Underline = 4,

		/// <summary>
		/// Specifies text with a line through the middle.
		/// </summary>
		Strikeout = 8,

		/// <summary>
		/// Specifies text with a double line through the middle.
		/// </summary>
		DoubleStrikeout = 16,
	}
}
