/*
 * Path fill rules: nonzero winding number, which is the PDF default, and even-odd.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfFillRule
	{
		NonzeroWindingNumber,
		EvenOdd
	}
}
