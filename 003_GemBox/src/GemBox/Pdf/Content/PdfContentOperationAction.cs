/*
 * What to do with an operation: execute it, postpone it, report it, or skip it.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfContentOperationAction
	{
		Execute,
		Postpone,
		Report,
		Skip
	}
}
