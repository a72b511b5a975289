/*
 * Base for per-object encryption streams that keeps a key, an MD5 instance and scratch buffers
 * sized from the handler's cipher method. The sealed EncryptBlock and DecryptBlock overrides
 * forward unchanged to EncryptBlockCore and DecryptBlockCore. ProcessBlock hands the key, the AES
 * flag, the MD5 instance and both buffers to EncryptionHelper.HashWithHeader for one content
 * token. blockBuffer is a shared work area that derived code grows through EnsureBlockSize before
 * writing into it.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;

internal abstract class CryptoStreamBase : DisposableObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected readonly byte[] key;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly MD5 md5;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isAes;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] keyBuffer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] extraBuffer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected byte[] blockBuffer = new byte[16];
    protected CryptoStreamBase(EncryptionHandler handler, byte[] key, MD5 md5) : base(handler)
    {
        this.key = key;
        this.md5 = md5;

        var method = handler.GetEncryptionMethod();

        // For AesBits256 nothing is allocated here, so keyBuffer and extraBuffer stay null and
        // isAes stays false.
        if (method != CipherSpec.AesBits256)
        {
            var keyLength = method.GetKeySize() / 8;

            this.isAes = method.GetAlgorithm() == CipherAlgorithm.AES;
            // Key length plus 5 bytes, plus 4 more for AES; for example a 128-bit AES method gives
            // 16 + 5 + 4 = 25 bytes.
            this.keyBuffer = new byte[keyLength + 5 + (this.isAes ? 4 : 0)];

            // extraBuffer exists only for keys shorter than 11 bytes, such as a 40-bit key of 5
            // bytes; otherwise it stays null.
            if (keyLength < 11)
            {
                this.extraBuffer = new byte[this.keyBuffer.Length];
            }
        }
    }
    #region Methods

    protected byte[] ProcessBlock(ContentToken token) =>
        EncryptionHelper.HashWithHeader(this.key, token, this.isAes, this.md5, this.keyBuffer, this.extraBuffer);

	protected internal sealed override byte[] EncryptBlock(ContentToken token, CryptFilter filter, byte[] input, int inputOffset, int inputCount, out int outputOffset, out int outputCount) =>
		this.EncryptBlockCore(token, filter, input, inputOffset, inputCount, out outputOffset, out outputCount);

	protected internal sealed override byte[] DecryptBlock(ContentToken token, CryptFilter filter, byte[] input, int inputOffset, int inputCount, out int outputOffset, out int outputCount) =>
		this.DecryptBlockCore(token, filter, input, inputOffset, inputCount, out outputOffset, out outputCount);

	protected void EnsureBlockSize(int size)
	{
		if (this.blockBuffer.Length < size)
		{
			// Grows to at least double the old length, so asking for 20 bytes on the initial
			// 16-byte buffer gives 32. The old contents are not carried over.
			this.blockBuffer = new byte[Math.Max(size, this.blockBuffer.Length * 2)];
		}
	}

	public override void Dispose()
	{
		// md5 may be null and is disposed before the base class is.
		this.md5?.Dispose();

		base.Dispose();
	}
	#endregion
}
