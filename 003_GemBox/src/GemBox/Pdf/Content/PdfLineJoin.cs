/*
 * Stroke joins in PDF j order: miter 0, round 1, bevel 2.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfLineJoin
	{
		Miter,
		Round,
		Bevel
	}
}
