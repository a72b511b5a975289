/*
 * Adapts a caller-supplied delegate to PdfSigner: the delegate receives the PDF file stream and
 * returns the signature bytes, while the signature format and estimated contents length are fixed
 * at construction.
 */
using System;
using System.IO;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfExternalSigner : PdfSigner
    {
        private readonly Func<Stream, byte[]> signer;
        private readonly int estimatedSignatureContentsLength;

        public PdfExternalSigner(Func<Stream, byte[]> signer, PdfSignatureFormat signatureFormat, int estimatedSignatureContentsLength)
        {
            // A null delegate is rejected at construction, not at signing time; the length is
            // stored without any check.
            this.signer = signer ?? throw new ArgumentNullException(nameof(signer));
            this.SignatureFormat = signatureFormat;
            this.estimatedSignatureContentsLength = estimatedSignatureContentsLength;
        }

        public override int EstimatedSignatureContentsLength
        {
            get { return this.estimatedSignatureContentsLength; }
        }

        public override byte[] ComputeSignature(Stream pdfFileStream)
        {
            return this.signer(pdfFileStream);
        }
    }
}
