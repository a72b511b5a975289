/*
 * A glyph provides its bounds as a quad and a string form.
 */
namespace GemBox.Pdf.Content
{
	internal interface IPdfGlyph
	{
		PdfQuad Bounds { get; }

		string ToString();
	}
}
