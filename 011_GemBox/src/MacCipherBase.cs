/*
 * Abstract packet stream that holds a secret and an MD5 instance, sizes reusable key buffers from
 * the handler's cipher suite once in the constructor, and passes them to
 * PdfEncryptionKeys.ComputeObjectKey for each column index; sealed block methods forward to
 * EncryptCore and DecryptCore.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;

abstract class MacCipherBase : PacketStream
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected readonly byte[] Secret;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly MD5? hash;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly bool isAes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly byte[] keyBuffer, shortKeyBuffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected byte[] ScratchBuffer = new byte[16];

	protected MacCipherBase(EncryptionHandler handler, byte[] secret, MD5 md5) : base(handler)
	{
		Secret = secret;
		hash = md5;

		var mode = handler.GetEncryptionMode();
		// For Aes256 both key buffers stay null. Otherwise a 128-bit AES suite gives 16 + 5 + 4 =
		// 25 bytes.
		if (mode != CipherSuite.Aes256)
		{
			int keyBytes = mode.GetKeyLength() / 8;
			isAes = mode.GetAlgorithm() == CipherAlgorithm.AES;
			keyBuffer = new byte[keyBytes + 5 + (isAes ? 4 : 0)];

			// Only keys under 11 bytes, such as 40-bit (5 bytes), get a second buffer of equal
			// length.
			if (keyBytes < 11)
				shortKeyBuffer = new byte[keyBuffer.Length];
		}
	}

	protected byte[] ComputeMac(ColumnIndex index) => PdfEncryptionKeys.ComputeObjectKey(Secret, index, isAes, hash, keyBuffer, shortKeyBuffer);

	protected internal sealed override byte[] EncryptBlock(ColumnIndex index, ContentType type, byte[] data, int offset, int count, out int resultOffset, out int resultCount) => EncryptCore(index, type, data, offset, count, out resultOffset, out resultCount);

	protected internal sealed override byte[] DecryptBlock(ColumnIndex index, ContentType type, byte[] data, int offset, int count, out int resultOffset, out int resultCount) => DecryptCore(index, type, data, offset, count, out resultOffset, out resultCount);

	protected void EnsureBufferCapacity(int size)
	{
		// Grows to at least double, so length 16 asked for 20 becomes 32, asked for 50 becomes 50;
		// old contents are not copied.
		if (ScratchBuffer.Length < size)
			ScratchBuffer = new byte[Math.Max(size, ScratchBuffer.Length * 2)];
	}

	public override void Dispose()
	{
		hash?.Dispose();

		base.Dispose();
	}
}
