/*
 * Checks a PDF signature against the file bytes it covers. Validate rejects missing and PKCS1
 * formats and verifies an RFC3161 signature only as a timestamp. Otherwise it checks any embedded
 * timestamp token, then the byte-range layout against the file. From the byte range it builds a
 * stream of the signed bytes without the Contents string, and verifies the first CMS signer info
 * over it. For PKCS7_SHA1 the encapsulated content must equal the SHA-1 of those bytes, and the
 * CMS check gets no detached data.
 */
using System;
using System.IO;
using System.Diagnostics;
using GemBox.Cryptography;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using GemBox.Pdf.Security;

namespace GemBox.Pdf.Forms
{
    internal class PdfSignatureValidator
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfSignatureValidationInfoProvider validationInfoProvider;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfSignatureValidationPolicy validationPolicy = new PdfSignatureValidationPolicy();

        #endregion Fields

        #region Constructors

        internal PdfSignatureValidator(PdfSignatureValidationInfoProvider validationInfoProvider)
        {
            this.validationInfoProvider = validationInfoProvider;
        }

        public PdfSignatureValidator() : this(new PdfSignatureValidationInfoProvider())
        { }

        #endregion Constructors

        #region Properties

        public PdfSignatureValidationPolicy ValidationPolicy
        {
            get => this.validationPolicy;
            // Null is rejected, so the policy is never null.
            set => this.validationPolicy = value ?? throw new ArgumentNullException(nameof(value));
        }

        #endregion Properties

        #region Methods

        internal PdfSignatureValidationResult Validate(PdfSignature signature, PdfDocument document)
        {
            var signatureFormat = signature.Format;
            if (signatureFormat == default || signatureFormat == PdfSignatureFormat.PKCS1)
                return PdfSignatureValidationResult.Invalid;

            var signatureContent = signature.Content;
            if (signatureContent.Format == default)
                return PdfSignatureValidationResult.Invalid;

            if (signatureFormat == PdfSignatureFormat.RFC3161)
                return this.ValidateTimestamp(signatureContent);

            var timestampToken = signatureContent.TimestampToken;
            // An invalid embedded timestamp makes the whole signature invalid.
            if (timestampToken is not null && !this.ValidateTimestamp(timestampToken).IsValid)
                return PdfSignatureValidationResult.Invalid;

            var file = document.FileObjects?.FileSection.File;
            if (file is null)
                return PdfSignatureValidationResult.Invalid;

            var byteRange = signature.ByteRange;
            // Byte-range offsets are relative to the file header, so the header position is added
            // to both range starts.
            var shiftPosition = file.Header.Position;

            var contentsOffset = byteRange[0] + shiftPosition;
            var contentsLength = byteRange[1];

            var stringEndPosition = byteRange[2] + shiftPosition;
            var stringLength = byteRange[3];

            // The first range must start at the header; e.g. header at 10 and byteRange[0] = 0
            // give contentsOffset 10, which passes.
            if (contentsOffset != shiftPosition)
                return PdfSignatureValidationResult.Invalid;

            // The gap between the end of the first range and the start of the second must hold
            // exactly the hexadecimal string of the Contents entry.
            if (!file.Reader.CheckHexadecimalString(contentsOffset + contentsLength, stringEndPosition, signature.ContentsEntry))
                return PdfSignatureValidationResult.Invalid;

            signature.FileSection.GetEndPositionRange(out var startEndPosition, out var endEndPosition);
            var endPosition = stringEndPosition + stringLength;

            // The end of the second range must fall within the end-position range of the
            // signature's file section.
            if (endPosition < startEndPosition || endPosition > endEndPosition)
                return PdfSignatureValidationResult.Invalid;

            var stream = file.Stream;
            // The stream is positioned at the first range before the signed bytes are gathered
            // from it.
            stream.Position = contentsOffset;

            using var streamWithoutContents = PdfSignedFileWriter.GetFileStreamWithoutContents(stream, contentsLength, stringEndPosition, stringLength);

            if (signatureFormat == PdfSignatureFormat.PKCS7_SHA1)
            {
                byte[] expectedHash = HashAlgorithmOids.ComputeHash("SHA1", streamWithoutContents);
                if (!Block.Equals(signatureContent.EncapsulatedContent, expectedHash))
                    return PdfSignatureValidationResult.Invalid;
            }

            // Only formats other than PKCS7_SHA1 pass the signed bytes as detached data.
            return PdfCryptoService.Default.VerifyFirstCmsSignerInfoSignature(signatureContent.RawDataUnsafe, signatureFormat != PdfSignatureFormat.PKCS7_SHA1 ? streamWithoutContents : null)
                ? PdfSignatureValidationResult.Valid
                : PdfSignatureValidationResult.Invalid;
        }

        /// <summary>
        /// Only the token's first CMS signer info signature is checked, with no detached data.
        /// </summary>
        private PdfSignatureValidationResult ValidateTimestamp(PdfSignatureContent timestampToken)
        {
            if (!PdfCryptoService.Default.VerifyFirstCmsSignerInfoSignature(timestampToken.RawDataUnsafe, null))
                return PdfSignatureValidationResult.Invalid;

            return PdfSignatureValidationResult.Valid;
        }

        #endregion Methods
    }
}
