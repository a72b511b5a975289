/*
 * Pattern kinds with values 0 and 1, which differ from the PDF PatternType numbers 1 and 2.
 */
namespace GemBox.Pdf.Content.Patterns
{
	internal enum PdfPatternType
	{
		Tiling = 0x0000,
		Shading = 0x0001
	}
}
