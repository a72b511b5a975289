/*
 * Encrypts and decrypts PDF object data with AES in CBC mode with PKCS7 padding. For revisions up
 * to 4, the key is recomputed from the object identifier on each call. For later revisions, one
 * key is set once in the constructor. Each encrypted buffer starts with a 16-byte IV, which
 * Decrypt reads back and Encrypt generates fresh. The single Aes instance's key and IV are
 * reassigned on every call, so each call's settings replace the previous ones.
 */
using System.Security.Cryptography;

using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

sealed class AesCipher : ObjectEncryptorBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly bool usesObjectKeys;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly Aes aes = Aes.Create();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly byte[] iv = new byte[16];

    public AesCipher(PdfPasswordEncryption a, byte[] b, MD5 c) : base(a, b, c)
    {
        // Revisions 4 and below derive a separate key per object; later revisions use the base key
        // directly.
        usesObjectKeys = a.GetRevision() <= 4;

        aes.KeySize = a.EncryptionLevel.KeyLength;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;

        // With one file-wide key there is nothing to recompute per call, so it is assigned here
        // once.
        if (!usesObjectKeys)
            aes.Key = key;
    }

    protected internal override byte[] DecryptBytes(PdfIndirectObjectIdentifier a, byte[] b, int c, int d, out int e, out int f)
    {
        if (usesObjectKeys)
            aes.Key = ComputeObjectKey(a);

        return Decrypt(b, c, d, out e, out f);
    }

    protected internal override byte[] DecryptWithFilter(PdfIndirectObjectIdentifier a, PdfCryptFilter b, byte[] c, int d, int e, out int f, out int g)
    {
        // When a crypt filter is supplied, the key already on the Aes instance is used unchanged.
        if (usesObjectKeys && b == null)
            aes.Key = ComputeObjectKey(a);

        return Decrypt(c, d, e, out f, out g);
    }

    private byte[] Decrypt(byte[] a, int b, int c, out int d, out int e)
    {
        // Empty input is returned as is, with the offset and count unchanged, since it holds
        // neither IV nor ciphertext.
        if (c == 0)
        {
            d = b;
            e = c;
            return a;
        }

        // The first 16 bytes are the IV and the rest is ciphertext: a 48-byte input gives 16 IV
        // bytes and 32 ciphertext bytes.
        ByteArrayHelpers.CopyBytes(a, b, iv, 0, 16);

        b += 16;
        c -= 16;

        aes.IV = iv;

        EnsureWorkBuffer(c);
        return CipherExtensions.DecryptBuffer(aes, a, b, c, workBuffer, out d, out e);
    }

    protected internal override byte[] EncryptBytes(PdfIndirectObjectIdentifier a, byte[] b, int c, int d, out int e, out int f)
    {
        if (usesObjectKeys)
            aes.Key = ComputeObjectKey(a);

        return Encrypt(b, c, d, out e, out f);
    }

    protected internal override byte[] EncryptWithFilter(PdfIndirectObjectIdentifier a, PdfCryptFilter b, byte[] c, int d, int e, out int f, out int g)
    {
        if (usesObjectKeys && b == null)
            aes.Key = ComputeObjectKey(a);

        return Encrypt(c, d, e, out f, out g);
    }

    private byte[] Encrypt(byte[] a, int b, int c, out int d, out int e)
    {
        // PKCS7 always adds 1 to 16 padding bytes. For example, c = 20 needs 16 + 20 + 12 = 48
        // bytes, and c = 32 needs 16 + 32 + 16 = 64.
        EnsureWorkBuffer(16 + c + (16 - (c % 16)));

        aes.GenerateIV();

        // The new IV goes at the start of the work buffer, which is the layout Decrypt expects to
        // read.
        ByteArrayHelpers.CopyBytes(aes.IV, 0, workBuffer, 0, 16);
        return CipherExtensions.EncryptBuffer(aes, a, b, c, workBuffer, out d, out e);
    }

    public override void Dispose()
    {
        // The Aes instance is cleared before the base class disposes its own state.
        aes.Clear();
        base.Dispose();
    }
}
