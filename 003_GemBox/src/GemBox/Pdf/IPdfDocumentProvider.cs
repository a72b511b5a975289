/*
 * Gives access to a PDF document.
 */
namespace GemBox.Pdf;

internal interface IPdfDocumentProvider
{
    PdfDocument Document { get; }
}
