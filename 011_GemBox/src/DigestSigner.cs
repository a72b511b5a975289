/*
 * Adapts a Certificate to BouncyCastle's ISigner. Input bytes stream into an IDigest, and
 * GenerateSignature or VerifySignature then finalizes the digest and hands the hash to the
 * certificate's own sign or verify method. DSA and EC signatures are converted between standard
 * and plain encodings using the key's group order. Init must come before use because it fixes the
 * signing direction and resets the digest.
 */
using System;
using System.Diagnostics;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

internal sealed class DigestSigner : ISigner
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Certificate certificate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AsymmetricKeyParameter key;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string digestName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object parameters;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IDigest digest;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool forSigning;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string algorithmName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? maxSignatureSize;

    internal DigestSigner(Certificate certificate, AsymmetricKeyParameter key, string digestName, object parameters, string algorithmName)
    {
        this.certificate = certificate;
        this.key = key;
        this.digestName = digestName;
        this.parameters = parameters;

        // When the certificate reports no digest, NullDigest only collects the raw input, and its
        // size is however many bytes it has buffered.
        if (!certificate.UsesDigest())
            digest = new NullDigest();
        else
            digest = DigestUtilities.GetDigest(digestName);

        // The name is rewritten only when it starts with the checked prefix, and then its first
        // three characters are swapped for the other prefix.
        if (algorithmName.StartsWith(StringTable.bvwc(-1060770350), StringComparison.Ordinal))
            algorithmName = StringTable.bvwc(-1060770524) + algorithmName.Substring(3);

        this.algorithmName = algorithmName;
    }

    public string AlgorithmName => algorithmName;

    /// <summary>
    /// The cipher parameters are ignored, because the key and certificate were fixed at
    /// construction.
    /// </summary>
    public void Init(bool forSigning, ICipherParameters cipherParameters)
    {
        this.forSigning = forSigning;
        Reset();
    }

    public void Reset()
    {
        digest.Reset();
    }

    public void Update(byte input)
    {
        digest.Update(input);
    }

    public void BlockUpdate(byte[] input, int inOff, int inLen)
    {
        digest.BlockUpdate(input, inOff, inLen);
    }

    public void BlockUpdate(ReadOnlySpan<byte> input)
    {
        digest.BlockUpdate(input);
    }

    /// <summary>
    /// The result is cached on first call, so a later Init that flips forSigning does not change
    /// it.
    /// </summary>
    public int GetMaxSignatureSize()
    {
        if (!maxSignatureSize.HasValue)
        {
            // Starts from the key's block size; for DSA or EC keys it is raised to the encoding's
            // maximum size when that is larger.
            int size = CertificateData.ComputeBlockBytes(KeyParameterReader.algu(key), KeyParameterReader.algt(key));
            if (!forSigning || !certificate.DerEncoded())
            {
                BigInteger groupOrder = GetGroupOrder(key);
                if (groupOrder != null)
                {
                    IDsaEncoding encoding = forSigning
                        ? StandardDsaEncoding.Instance
                        : PlainDsaEncoding.Instance;
                    int encodedSize = encoding.GetMaxEncodingSize(groupOrder);
                    if (encodedSize > size)
                        size = encodedSize;
                }
            }

            maxSignatureSize = size;
        }

        return maxSignatureSize.GetValueOrDefault();
    }

    public byte[] GenerateSignature()
    {
        byte[] hash = new byte[digest.GetDigestSize()];
        // DoFinal also resets the digest, so the signer can be reused for another message without
        // calling Reset.
        digest.DoFinal(hash, 0);
        if (certificate.PreHashed())
            hash = CryptoHelpers.ynb.__n7b08276cc5a9445cecbd9156(digestName, hash);

        byte[] signature = certificate.__neefcce62f8a59543d607b55e(hash, digestName, parameters);
        // DER-encoded output is returned as the certificate produced it; otherwise it is converted
        // to the standard format, but only when the key yields a group order.
        if (!certificate.DerEncoded())
        {
            BigInteger groupOrder = GetGroupOrder(key);
            if (groupOrder != null)
                signature = CryptoHelpers.ynb.__nae5f0230bfdba7ca6fd7fc15(signature, groupOrder.ToByteArray(), SignatureFormat.Standard);
        }

        return signature;
    }

    public bool VerifySignature(byte[] signature)
    {
        byte[] hash = new byte[digest.GetDigestSize()];
        digest.DoFinal(hash, 0);
        if (certificate.PreHashed())
            hash = CryptoHelpers.ynb.__n7b08276cc5a9445cecbd9156(digestName, hash);

        BigInteger groupOrder = GetGroupOrder(key);
        // The incoming signature is converted to the plain format before the certificate checks
        // it, mirroring the conversion in GenerateSignature.
        if (groupOrder != null)
            signature = CryptoHelpers.ynb.__nae5f0230bfdba7ca6fd7fc15(signature, groupOrder.ToByteArray(), SignatureFormat.Plain);

        return certificate.Verify(hash, signature, digestName, parameters);
    }

    /// <summary>
    /// Only public DSA (Q) and EC (N) keys give an order; private keys and other key types return
    /// null, which skips every format conversion.
    /// </summary>
    private static BigInteger GetGroupOrder(AsymmetricKeyParameter key)
    {
        if (key is DsaPublicKeyParameters dsaKey)
            return dsaKey.Parameters.Q;

        if (key is ECPublicKeyParameters ecKey)
            return ecKey.Parameters.N;

        return null;
    }
}
