/*
 * Content edit modes: None, Explicit and Implicit, with None as the zero default.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfContentEditMode
	{
		None,
		Explicit,
		Implicit
	}
}
