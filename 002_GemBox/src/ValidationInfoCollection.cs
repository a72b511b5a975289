/*
 * Checks a PDF signature in stages and returns Invalid at the first failed check. RFC3161
 * signatures and attached timestamp tokens are verified only through the certificate interop.
 * Other formats must have a byte range starting at the base offset, a gap that passes ahpg, and an
 * end inside the signature section. The signed bytes are then streamed through ByteRangeStream and
 * checked by digest, by signature-value verification, or by the certificate interop.
 */
using System;
using GemBox.Pdf;
using GemBox.Pdf.Forms;

internal sealed class ValidationInfoCollection
{
	private readonly CertificateChainValidator validator;
	private SignatureState validationOptions = new SignatureState();

	internal ValidationInfoCollection(CertificateChainValidator validator)
	{
		this.validator = validator;
	}

	public ValidationInfoCollection()
		: this(new CertificateChainValidator())
	{
	}

	public SignatureState GetValidationOptions()
	{
		return validationOptions;
	}

	public void SetValidationOptions(SignatureState value)
	{
		// Null is rejected, and the field starts non-null, so GetValidationOptions never returns
		// null.
		validationOptions = value ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898145626));
	}

	internal PdfSignatureValidationResult ValidateSignature(PdfSignature signature, PdfDocument document)
	{
		var format = signature.Format;
		if (format == PdfSignatureFormat.None)
			return PdfSignatureValidationResult.Invalid;

		var content = signature.Content;
		if (content.GetFormat() == PdfSignatureContentFormat.None)
			return PdfSignatureValidationResult.Invalid;

		// A document timestamp skips the byte-range checks; only its token bytes are verified.
		if (format == PdfSignatureFormat.RFC3161)
			return ValidateTimestampToken(content);

		var timestampToken = content.TimestampToken;
		// An attached timestamp that fails makes the whole signature Invalid before any bytes are
		// read.
		if (timestampToken != null && !ValidateTimestampToken(timestampToken).IsValid)
			return PdfSignatureValidationResult.Invalid;

		var contentsFieldAccess = document.brch?.bqxw.zmn();
		if (contentsFieldAccess == null)
			return PdfSignatureValidationResult.Invalid;

		var byteRange = signature.GetByteRange();
		long offset = contentsFieldAccess.GetInfo().bicx();
		// The byte range is start, length, start, length, with both starts shifted by offset. For
		// example, offset 0 and range [0, 1000, 1500, 200] give bytes 0 to 999, then 200 bytes
		// from 1500.
		long signedContentStartIndex = byteRange[0] + offset;
		long signedContentCount = byteRange[1];
		long contentFieldStartIndex = byteRange[2] + offset;
		long contentFieldCount = byteRange[3];

		// The first signed-content data block always starts at offset 0. (pg. 724)
		if (signedContentStartIndex != offset)
			return PdfSignatureValidationResult.Invalid;

		if (!contentsFieldAccess.GetContext().ahpg(signedContentStartIndex + signedContentCount, contentFieldStartIndex, signature.bnju()))
			return PdfSignatureValidationResult.Invalid;

		signature.SignatureSection.zng(out long memberOffsetStart, out long memberOffsetEnd);
		long messageDigestContentStartIndex = contentFieldStartIndex + contentFieldCount;
		// The second block must end within the section's member range, with both ends inclusive.
		if (messageDigestContentStartIndex < memberOffsetStart || messageDigestContentStartIndex > memberOffsetEnd)
			return PdfSignatureValidationResult.Invalid;

		var sourceStream = contentsFieldAccess.GetSource();
		// The position is set to the first block before the range wrapper is built over the
		// stream.
		sourceStream.Position = signedContentStartIndex;
		using var dataStream = ByteRangeStream.bate(sourceStream, signedContentCount, contentFieldStartIndex, contentFieldCount);

		// Format checks
		if (SignatureFormats.babx(format))
		{
			// The digest of the signed bytes must equal the signed attributes byte for byte.
			var expectedContents = BinaryText.ComputeHash(ResourceStrings.ResolveString(1898328172), dataStream);
			if (!ByteArrayHelpers.ArrayEquals(content.GetSignedAttributes(), expectedContents))
				return PdfSignatureValidationResult.Invalid;
		}

		if (SignatureFormats.babw(format))
			return ((PdfSignatureValue)content).VerifySignature(dataStream) ? PdfSignatureValidationResult.Valid : PdfSignatureValidationResult.Invalid;

		// For babx formats the bytes were already checked by the digest above, so the interop
		// receives null instead of the stream.
		return HashAlgorithmRegistry.CertificateInterop.__n4fa10149eb1e34db09e9a7f3(content.GetContentBytes(), SignatureFormats.babx(format) ? null : dataStream) ? PdfSignatureValidationResult.Valid : PdfSignatureValidationResult.Invalid;
	}

	private static PdfSignatureValidationResult ValidateTimestampToken(PdfSignatureContent timestampToken)
	{
		// Passing null means only the token bytes themselves are verified.
		if (!HashAlgorithmRegistry.CertificateInterop.__n4fa10149eb1e34db09e9a7f3(timestampToken.GetContentBytes(), null))
			return PdfSignatureValidationResult.Invalid;

		return PdfSignatureValidationResult.Valid;
	}
}
