/*
 * PDF rendering intents, as named by the ri operator, with Unknown as the zero default value.
 */
using System.Reflection;

namespace GemBox.Pdf.Content.Colors
{
	// Table 70 - p187
	[Obfuscation(Exclude = true)]
	internal enum PdfColorRenderingIntentType
	{
		[PdfEnumName(null)]
		Unknown,

		AbsoluteColorimetric,

		RelativeColorimetric,

		Saturation,

		Perceptual
	}
}
