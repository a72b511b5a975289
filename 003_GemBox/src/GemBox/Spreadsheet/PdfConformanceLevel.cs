/*
 * Lists nine PDF conformance levels; None is 0 and each other level has a fixed code.
 */
namespace GemBox.Spreadsheet
{
	public enum PdfConformanceLevel
	{
		None = 0,
		PdfA1a = 16641,
		PdfA1b = 16897,
		PdfA2a = 16642,
		PdfA2b = 16898,
		PdfA2u = 21762,
		PdfA3a = 16643,
		PdfA3b = 16899,
		PdfA3u = 21763,
	}
}
