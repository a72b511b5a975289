/*
 * Appearance for an annotation of unknown type, built on the annotation's own dictionary. Its
 * update step does nothing, so the appearance is never regenerated.
 */
namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfUnknownAppearance : PdfAppearance
	{
		internal PdfUnknownAppearance(PdfAnnotation annotation)
			: base(annotation.Dictionary)
		{
		}
		
		private protected override void UpdateCore()
		{
		}
	}
}
