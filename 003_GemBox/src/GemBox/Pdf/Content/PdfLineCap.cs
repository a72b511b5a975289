/*
 * Stroke end caps in PDF J order: butt 0, round 1, square 2.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfLineCap
	{
		Butt,
		Round,
		Square
	}
}
