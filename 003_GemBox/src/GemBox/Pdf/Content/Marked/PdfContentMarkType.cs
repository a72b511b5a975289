/*
 * Whether a mark begins a section, ends it, or stands alone.
 */
namespace GemBox.Pdf.Content.Marked
{
	internal enum PdfContentMarkType
	{
		Start,
		End,
		Point
	}
}
