/*
 * Internal PdfException subtype carrying only a message; its base receives null as the second
 * argument.
 */
namespace GemBox.Pdf.Security
{
    internal sealed class InvalidPdfPasswordException : PdfException
    {
        internal InvalidPdfPasswordException(string message)
            : base(message, null)
        {
        }
    }
}
