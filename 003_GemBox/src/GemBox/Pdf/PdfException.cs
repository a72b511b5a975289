/*
 * Abstract base exception that only derived classes in this assembly can construct.
 */
using System;

namespace GemBox.Pdf
{
    internal abstract class PdfException : Exception
    {
        private protected PdfException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
