/*
 * An object with a size that can adjust a transform and draw itself into content.
 */
namespace GemBox.Pdf.Content
{
	internal interface IPdfContentObject
	{
		PdfSize Size { get; }

		void AdjustTransform(ref PdfMatrix transform);

		void Draw(PdfContentGroup content, ref PdfMatrix transform);
	}
}
