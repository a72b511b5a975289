/*
 * Converts between PdfRect and PdfRectangle. A null PdfRectangle becomes the all-zero rect, and
 * the reverse conversion passes right and top computed as left plus width and bottom plus height.
 */
namespace GemBox.Pdf.Content
{
	internal partial struct PdfRect
	{
		public static implicit operator GemBox.Pdf.Content.PdfRect(GemBox.Pdf.PdfRectangle rectangle)
		{
			return rectangle == null
				? default(GemBox.Pdf.Content.PdfRect)
				: new GemBox.Pdf.Content.PdfRect(rectangle.Left, rectangle.Bottom, rectangle.Width, rectangle.Height);
		}

		public static explicit operator GemBox.Pdf.PdfRectangle(GemBox.Pdf.Content.PdfRect rect)
		{
			return GemBox.Pdf.PdfRectangle.Create(rect.left, rect.bottom, rect.left + rect.width, rect.bottom + rect.height);
		}
	}
}
