/*
 * Responses to an invalid operation: fix it, report it, or throw.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfInvalidContentOperationAction
	{
		Fix,
		ReportInvalid,
		ThrowException
	}
}
