using System;
using System.Diagnostics;

namespace GemBox.Pdf.Functions;

/// <summary>
/// The exception that is thrown when a malformed PDF PostScript calculator operation is detected during  the loading or processing.
/// </summary>
/// <seealso href="http://www.adobe.com/devnet/acrobat/pdfs/pdf_reference_archives/PDFReference.pdf 1.6 Specifications, Section 3.9.4, 4th Ed. at pp. 129"/>
public sealed class InvalidPdfPostScriptCalculatorOperationException : PdfException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfPostScriptCalculatorErrorType errorType;

    /// <summary>
    /// The operation index is appended to the help link so the failing operation can be found.
    /// </summary>
    internal InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType errorType, string message, int operationIndex, Exception? inner = null)
        : base(message, inner)
    {
        this.errorType = errorType;
        this.HelpLink = ResourceStrings.ResolveString(1898124089) + operationIndex.ToString();
    }

    /// <summary>
    /// Gets the PDF PostScript calculator error type which caused the exception.
    /// </summary>
    public PdfPostScriptCalculatorErrorType ErrorType => this.errorType;
}
