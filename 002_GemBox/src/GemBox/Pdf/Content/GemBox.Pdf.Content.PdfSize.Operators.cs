/*
 * Equality operators for PdfSize, both delegating to Equals, which compares width and height
 * through Comparers.Comparer2.
 */
namespace GemBox.Pdf.Content
{
	public readonly partial struct PdfSize
	{
		public static bool operator ==(GemBox.Pdf.Content.PdfSize first, GemBox.Pdf.Content.PdfSize second)
		{
			return first.Equals(second);
		}

		public static bool operator !=(GemBox.Pdf.Content.PdfSize first, GemBox.Pdf.Content.PdfSize second)
		{
			return !(first == second);
		}
	}
}
