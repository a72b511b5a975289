/*
 * Holds a timestamp token's raw bytes as signature content, adding nothing beyond the base class.
 */
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Security;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfTimestampSignatureContent : PdfSignatureContent
    {
        #region Constructors

        internal PdfTimestampSignatureContent(byte[] rawData) : base(rawData)
        {
        }

        #endregion Constructors
    }
}
