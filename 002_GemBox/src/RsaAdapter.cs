/// <summary>
/// RSA implementation that signs through an ICryptoProvider. A separate public-key RSA object
/// supplies the key size, parameter export and verification whenever the provider is not
/// persistent. Raw encryption, raw decryption and key import throw NotSupportedException, and so
/// does a request to export private parameters. The hashing used by the base class's data-signing
/// paths goes through BinaryText.ComputeHash, keyed by algorithm name.
/// </summary>
internal sealed class RsaAdapter : System.Security.Cryptography.RSA
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ICryptoProvider provider;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Security.Cryptography.RSA publicKey;

    internal RsaAdapter(ICryptoProvider provider, System.Security.Cryptography.RSA publicKey)
    {
        // Sets the backing fields directly. The legal sizes allow exactly the wrapped key's size,
        // so a 2048-bit public key gives KeySizes(2048, 2048, 0).
        KeySizeValue = publicKey.KeySize;
        LegalKeySizesValue = new[] { new System.Security.Cryptography.KeySizes(KeySizeValue, KeySizeValue, 0) };
        this.provider = provider;
        this.publicKey = publicKey;
    }

    public override void ImportParameters(System.Security.Cryptography.RSAParameters parameters) => throw new System.NotSupportedException();

    public override System.Security.Cryptography.RSAParameters ExportParameters(bool includePrivateParameters)
    {
        if (includePrivateParameters)
            throw new System.NotSupportedException();

        return publicKey.ExportParameters(includePrivateParameters);
    }

    public override byte[] SignHash(byte[] hash, System.Security.Cryptography.HashAlgorithmName hashAlgorithm, System.Security.Cryptography.RSASignaturePadding padding)
    {
        // A null padding is handled like PKCS#1. When the provider reports a machine key set, the
        // hash first passes through EncodeHash with the algorithm name, and only then does the
        // provider sign it through Encrypt.
        if ((padding == null) || (padding.Mode == System.Security.Cryptography.RSASignaturePaddingMode.Pkcs1))
        {
            if (provider.IsMachineKeySet())
                hash = CryptoProvider.SignaturePadding.EncodeHash(hashAlgorithm.Name, hash);
        }

        return provider.Encrypt(hash, hashAlgorithm.Name, padding);
    }

    public override bool VerifyHash(byte[] hash, byte[] signature, System.Security.Cryptography.HashAlgorithmName hashAlgorithm, System.Security.Cryptography.RSASignaturePadding padding)
    {
        // A persistent provider verifies the signature itself, using the same PKCS#1 hash encoding
        // as SignHash so both see the same input; otherwise the public-key object checks the
        // signature.
        if (provider.IsPersistent())
        {
            if ((padding == null) || (padding.Mode == System.Security.Cryptography.RSASignaturePaddingMode.Pkcs1))
            {
                if (provider.IsMachineKeySet())
                    hash = CryptoProvider.SignaturePadding.EncodeHash(hashAlgorithm.Name, hash);
            }

            return provider.VerifySignature(hash, signature, hashAlgorithm.Name, padding);
        }

        return publicKey.VerifyHash(hash, signature, hashAlgorithm, padding);
    }

    protected override byte[] HashData(byte[] data, int offset, int count, System.Security.Cryptography.HashAlgorithmName hash) => BinaryText.ComputeHash(hash.Name, data, offset, count);

    protected override byte[] HashData(System.IO.Stream data, System.Security.Cryptography.HashAlgorithmName hash) => BinaryText.ComputeHash(hash.Name, data);

    public override byte[] Decrypt(byte[] data, System.Security.Cryptography.RSAEncryptionPadding padding) => throw new System.NotSupportedException();

    public override byte[] Encrypt(byte[] data, System.Security.Cryptography.RSAEncryptionPadding padding) => throw new System.NotSupportedException();

    protected override void Dispose(bool disposing)
    {
        // Only the public-key object is disposed here; the provider is left untouched.
        if (disposing)
            publicKey.Dispose();

        base.Dispose(disposing);
    }
}
