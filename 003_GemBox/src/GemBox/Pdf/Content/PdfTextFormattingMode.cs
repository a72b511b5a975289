/*
 * Text formatting mode choices; Default is 0 and the rest count upward from 1.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfTextFormattingMode
	{
		Default = 0,
		WPF,
		WPFDisplay,
		HarfBuzz,
	}
}
