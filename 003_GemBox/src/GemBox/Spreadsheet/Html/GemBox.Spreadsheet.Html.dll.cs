using System;

namespace GemBox.Spreadsheet.Html
{
	/// <summary>
	/// A position type where the <c>HTML</c> reader currently resides.
	/// </summary>
	internal enum HtmlReaderPositionType
	{
		/// <summary>
		/// Outside of any table element.
		/// </summary>
		OutsideTable,

		/// <summary>
		/// Inside a 'table'.
		/// </summary>
		Table,

		/// <summary>
		/// Inside a 'tr'.
		/// </summary>
		TableRow,

		/// <summary>
		/// Inside a 'td' or 'th'.
		/// </summary>
		TableCell
	}

	/// <summary>
	/// A type of a <c>HTML</c> reader's style command.
	/// </summary>
	internal enum HtmlReaderStyleCommandType
	{
		/// <summary>
		/// Type for the 'align' attribute.
		/// </summary>
		Alignment,

		/// <summary>
		/// Type for the '<b>background-color</b>' attribute.
		/// </summary>
		BackgroundColor,

		/// <summary>
		/// Type for the '<b>font-weight</b>' attribute.
		/// </summary>
		Bold,

		/// <summary>
		/// Type for the '<b>border-bottom-color</b>' attribute.
		/// </summary>
		BorderBottomColor,

		/// <summary>
		/// Type for the '<b>border-bottom-style</b>' attribute.
		/// </summary>
		BorderBottomStyle,

		/// <summary>
		/// Type for the '<b>border-left-color</b>' attribute.
		/// </summary>
		BorderLeftColor,

		/// <summary>
		/// Type for the '<b>border-left-style</b>' attribute.
		/// </summary>
		BorderLeftStyle,

		/// <summary>
		/// Type for the '<b>border-right-color</b>' attribute.
		/// </summary>
		BorderRightColor,

		/// <summary>
		/// Type for the '<b>border-right-style</b>' attribute.
		/// </summary>
		BorderRightStyle,

		/// <summary>
		/// Type for the '<b>border-top-color</b>' attribute.
		/// </summary>
		BorderTopColor,

		/// <summary>
		/// Type for the '<b>border-top-style</b>' attribute.
		/// </summary>
		BorderTopStyle,

		/// <summary>
		/// Type for the 'color' attribute.
		/// </summary>
		Color,

		/// <summary>
		/// Type for the '<b>font-family</b>' attribute.
		/// </summary>
		FontName,

		/// <summary>
		/// Type for the 'height' attribute.
		/// </summary>
		Height,

		/// <summary>
		/// Type for the 'height' attribute of the 'img' element.
		/// </summary>
		ImageHeight,

		/// <summary>
		/// Type for the 'width' attribute of the 'img' element.
		/// </summary>
		ImageWidth,

		/// <summary>
		/// Type for the '<b>font-style</b>' attribute.
		/// </summary>
		Italic,

		/// <summary>
		/// Type for the '<b>padding-left</b>' attribute.
		/// </summary>
		PaddingLeft,

		/// <summary>
		/// Type for the '<b>padding-right</b>' attribute.
		/// </summary>
		PaddingRight,

		/// <summary>
		/// Type for the '<b>font-size</b>' attribute.
		/// </summary>
		Size,

		/// <summary>
		/// Type for the '<b>text-decoration-line-through</b>' attribute.
		/// </summary>
		Strikethrough,

		/// <summary>
		/// Type for the '<b>vertical-align: sub</b>' attribute.
		/// </summary>
		Subscript,

		/// <summary>
		/// Type for the '<b>vertical-align: super</b>' attribute.
		/// </summary>
		Superscript,

		/// <summary>
		/// Type for the '<b>text-decoration-underline</b>' attribute.
		/// </summary>
		Underline,

		/// <summary>
		/// Type for the 'valign' attribute.
		/// </summary>
		VerticalAlignment,

		/// <summary>
		/// Type for the 'width' attribute.
		/// </summary>
		Width,

		/// <summary>
		/// Type for the '<b>text-wrap-mode</b>' attribute.
		/// </summary>
		WrapText
	}
}
