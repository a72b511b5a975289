/*
 * Encrypts and decrypts strings and streams with AES in CBC mode with PKCS7 padding, each value
 * carrying a 16-byte IV in front of the ciphertext. For revision 4 or lower, the key is derived
 * from the object ID for each string and for each stream without a crypt filter. For later
 * revisions, the file key is set once in the constructor. Dispose clears the cipher object before
 * the base disposal.
 */
namespace GemBox.Pdf.Security;

using System.Security.Cryptography;
using GemBox.Cryptography;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

internal sealed class PdfStandardAesSecurityHandler : PdfStandardSecurityHandler
{
	private readonly bool isRevision4OrLess;
	private readonly Aes algorithm = Aes.Create();
	private readonly byte[] iv = new byte[16];

	public PdfStandardAesSecurityHandler(PdfPasswordEncryption encryption, byte[] fileEncryptionKey, MD5 md5) : base(encryption, fileEncryptionKey, md5)
	{
		isRevision4OrLess = encryption.R <= 4d;

		algorithm.KeySize = encryption.EncryptionLevel.KeyLength;
		algorithm.Mode = CipherMode.CBC;
		algorithm.Padding = PaddingMode.PKCS7;
		if (!isRevision4OrLess)
			algorithm.Key = this.fileEncryptionKey;
	}

	protected internal override byte[] DecryptString(PdfIndirectObjectIdentifier id, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		if (isRevision4OrLess)
			algorithm.Key = ComputeObjectEncryptionKey(id);

		return DecryptStringOrStream(bytes, index, count, out outIndex, out outCount);
	}

	protected internal override byte[] DecryptStream(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		if (isRevision4OrLess && cryptFilter is null)
			algorithm.Key = ComputeObjectEncryptionKey(id);

		return DecryptStringOrStream(bytes, index, count, out outIndex, out outCount);
	}

	private byte[] DecryptStringOrStream(byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		// Empty data is returned unchanged. Otherwise the first 16 bytes are read as the IV and
		// only the remainder is decrypted.
		if (count == 0)
		{
			outIndex = index;
			outCount = count;

			return bytes;
		}

		Block.Copy(bytes, index, iv, 0, 16);
		index += 16;
		count -= 16;
		algorithm.IV = iv;

		EnsureBufferSize(count);

		return algorithm.Decrypt(bytes, index, count, buffer, out outIndex, out outCount);
	}

	protected internal override byte[] EncryptString(PdfIndirectObjectIdentifier id, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		if (isRevision4OrLess)
			algorithm.Key = ComputeObjectEncryptionKey(id);

		return EncryptStringOrStream(bytes, index, count, out outIndex, out outCount);
	}

	protected internal override byte[] EncryptStream(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		if (isRevision4OrLess && cryptFilter is null)
			algorithm.Key = ComputeObjectEncryptionKey(id);

		return EncryptStringOrStream(bytes, index, count, out outIndex, out outCount);
	}

	private byte[] EncryptStringOrStream(byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		// The requested size leaves room for a 16-byte IV plus the padded ciphertext, since PKCS7
		// always adds 1 to 16 bytes. Example: count 20 gives 16 + 20 + 12 = 48, and count 32 gives
		// 16 + 32 + 16 = 64.
		EnsureBufferSize(16 + count + 16 - (count % 16));

		// A fresh random IV is generated for each value and copied into the first 16 bytes of
		// buffer before encryption.
		algorithm.GenerateIV();
		Block.Copy(algorithm.IV, 0, buffer, 0, 16);

		return algorithm.Encrypt(bytes, index, count, buffer, out outIndex, out outCount);
	}

	public override void Dispose()
	{
		algorithm.Clear();
		base.Dispose();
	}
}
