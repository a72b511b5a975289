/*
 * Decrypts and encrypts byte ranges with AES in CBC mode and PKCS7 padding, where each ciphertext
 * begins with its 16-byte IV. When the handler's version number is 4.0 or lower, the key is
 * replaced before each operation with ProcessBlock(token). Otherwise the inherited key ayok is set
 * once in the constructor. Both directions size the inherited buffer ayop with EnsureBlockSize and
 * then delegate to AesExtensions.
 */
using System.Security.Cryptography;

internal sealed class AesCipherTransform : CryptoStreamBase
{
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool usesObjectKeys;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Aes aes = Aes.Create();

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] iv = new byte[16];

	public AesCipherTransform(EncryptionHandler handler, byte[] encryptionKey, MD5 md5)
		: base(handler, encryptionKey, md5)
	{
		// Versions up to 4.0 derive a key from each content token instead of using one key for all
		// data.
		usesObjectKeys = handler.GetVersionNumber() <= 4.0;
		aes.KeySize = handler.GetEncryptionMethod().awft();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		if (!usesObjectKeys)
		{
			aes.Key = ayok;
		}
	}

	protected internal override byte[] __nc1d7528549fb98fd02becc1e(ContentToken token, byte[] data, int offset, int count, out int resultOffset, out int resultCount)
	{
		if (usesObjectKeys)
		{
			aes.Key = ProcessBlock(token);
		}
		return Decrypt(data, offset, count, out resultOffset, out resultCount);
	}

	protected internal override byte[] DecryptSegment(ContentToken token, CryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultCount)
	{
		// When a crypt filter is given, the key already set is left unchanged.
		if (usesObjectKeys && filter == null)
		{
			aes.Key = ProcessBlock(token);
		}
		return Decrypt(data, offset, count, out resultOffset, out resultCount);
	}

	private byte[] Decrypt(byte[] data, int offset, int count, out int resultOffset, out int resultCount)
	{
		// Empty input is returned unchanged, before any IV is read.
		if (count == 0)
		{
			resultOffset = offset;
			resultCount = count;
			return data;
		}
		// The first 16 bytes are the IV, so for count 48 only the remaining 32 bytes are
		// decrypted.
		ByteArrayHelper.CopyBytes(data, offset, iv, 0, 16);
		offset += 16;
		count -= 16;
		aes.IV = iv;
		EnsureBlockSize(count);
		return AesExtensions.DecryptBlocks(aes, data, offset, count, ayop, out resultOffset, out resultCount);
	}

	protected internal override byte[] EncryptBuffer(ContentToken token, byte[] data, int offset, int count, out int resultOffset, out int resultCount)
	{
		if (usesObjectKeys)
		{
			aes.Key = ProcessBlock(token);
		}
		return Encrypt(data, offset, count, out resultOffset, out resultCount);
	}

	protected internal override byte[] EncryptSegment(ContentToken token, CryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultCount)
	{
		if (usesObjectKeys && filter == null)
		{
			aes.Key = ProcessBlock(token);
		}
		return Encrypt(data, offset, count, out resultOffset, out resultCount);
	}

	private byte[] Encrypt(byte[] data, int offset, int count, out int resultOffset, out int resultCount)
	{
		// This leaves room for the 16-byte IV plus the padded data. Count 20 gives 16 + 20 + 12 =
		// 48. Count 32 gives 64, because PKCS7 adds a whole block when the data is already
		// aligned.
		EnsureBlockSize(16 + count + 16 - count % 16);
		aes.GenerateIV();
		// A new IV is copied to the front of ayop, so the output carries it for decryption.
		ByteArrayHelper.CopyBytes(aes.IV, 0, ayop, 0, 16);
		return AesExtensions.EncryptBlocks(aes, data, offset, count, ayop, out resultOffset, out resultCount);
	}

	public override void Dispose()
	{
		aes.Clear();
		base.Dispose();
	}
}
