/*
 * Operator categories, one for each operator group in PDF content streams, from general graphics
 * state through compatibility sections.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfContentOperatorCategory
	{
		GeneralGraphicsState,
		SpecialGraphicsState,
		PathConstruction,
		PathPainting,
		ClippingPaths,
		TextObjects,
		TextState,
		TextPositioning,
		TextShowing,
		Type3Fonts,
		Color,
		ShadingPatterns,
		InlineImages,
		XObjects,
		MarkedContent,
		Compatibility,
	}
}
