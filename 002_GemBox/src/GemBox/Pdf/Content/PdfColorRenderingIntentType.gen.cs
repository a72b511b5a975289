/*
 * Lists the PDF rendering intents; Unknown, value 0, has a null PostScriptName.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfColorRenderingIntentType
	{
		[PostScriptName(null)]
		Unknown = 0,
		AbsoluteColorimetric = 1,
		RelativeColorimetric = 2,
		Saturation = 3,
		Perceptual = 4
	}
}
