/*
 * Exception for PostScript calculator failures. It records which PostScript error category
 * occurred and builds its HelpLink from the reference page number it is given.
 */
using System;

namespace GemBox.Pdf.Functions
{
    /// <exclude />
    internal sealed class InvalidPdfPostScriptCalculatorOperationException : PdfException
    {
        public PdfPostScriptCalculatorErrorType ErrorType { get; }

        internal InvalidPdfPostScriptCalculatorOperationException(
            PdfPostScriptCalculatorErrorType errorType, string message, int page, Exception innerException = null)
            : base(message, innerException)
        {
            this.ErrorType = errorType;
            this.HelpLink = "https://www.adobe.com/jp/print/postscript/pdfs/PLRM.pdf#page=" + page;
        }
    }
}
