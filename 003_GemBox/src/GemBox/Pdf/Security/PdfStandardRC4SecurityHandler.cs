/*
 * Applies RC4 with a key derived from the object ID to every string and stream; a crypt filter
 * does not change the key. Decryption transforms the caller's bytes and returns that same array
 * and range. Encryption writes into the shared buffer from index 0 and leaves the input as it was.
 */
namespace GemBox.Pdf.Security;

using System.Security.Cryptography;
using GemBox.Cryptography;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

internal sealed class PdfStandardRC4SecurityHandler : PdfStandardSecurityHandler
{
	private readonly RC4 rc4;

	public PdfStandardRC4SecurityHandler(PdfPasswordEncryption encryption, byte[] fileEncryptionKey, MD5 md5, RC4 rc4) : base(encryption, fileEncryptionKey, md5)
	{
		this.rc4 = rc4;
	}

	protected internal override byte[] DecryptString(PdfIndirectObjectIdentifier id, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		// The key is set on every call, so the one rc4 instance serves each object in turn.
		rc4.Key = ComputeObjectEncryptionKey(id);
		rc4.Transform(bytes, index, count);
		outIndex = index;
		outCount = count;

		return bytes;
	}

	protected internal override byte[] EncryptString(PdfIndirectObjectIdentifier id, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		rc4.Key = ComputeObjectEncryptionKey(id);

		// The output goes to buffer rather than bytes, so the caller's data is not overwritten by
		// encryption.
		EnsureBufferSize(count);
		rc4.Transform(bytes, index, buffer, 0, count);

		outIndex = 0;
		outCount = count;
		return buffer;
	}

	protected internal override byte[] DecryptStream(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		// The key is derived for each object, with or without a crypt filter.
		rc4.Key = ComputeObjectEncryptionKey(id);
		rc4.Transform(bytes, index, count);
		outIndex = index;
		outCount = count;

		return bytes;
	}

	protected internal override byte[] EncryptStream(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		rc4.Key = ComputeObjectEncryptionKey(id);

		EnsureBufferSize(count);
		rc4.Transform(bytes, index, buffer, 0, count);

		outIndex = 0;
		outCount = count;
		return buffer;
	}
}
