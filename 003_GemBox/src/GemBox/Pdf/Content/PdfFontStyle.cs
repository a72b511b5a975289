/*
 * Font slant styles: upright normal, oblique, or italic.
 */
namespace GemBox.Pdf.Content
{
	// Page 102-103
	internal enum PdfFontStyle
	{
		Normal,

		Oblique,

		Italic
	}
}
