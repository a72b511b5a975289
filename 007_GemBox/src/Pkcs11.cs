/*
 * Adapts an external certificate source to BouncyCastle's ISigner. Bytes fed through Update or
 * BlockUpdate build up in a digest, and GenerateSignature or VerifySignature finish that digest
 * and hand the result to the source's Encrypt or Verify. For DSA and EC keys, signatures are
 * converted between Standard and Plain encodings using the key's group order. Init sets
 * forSigning, which GetMaxSignatureSize reads when it first computes its cached size.
 * OcspResponseAdapter parses an encoded OCSP response and exposes the basic response's signature
 * and embedded certificates as byte arrays.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Ocsp;

#region DigestSigner

internal sealed class CertificateSigner : Org.BouncyCastle.Crypto.ISigner
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ICertificateSource source;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AsymmetricKeyParameter publicKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string digestAlgorithm;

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

    internal CertificateSigner(ICertificateSource source, AsymmetricKeyParameter publicKey, string digestAlgorithm, object parameters, string algorithmName)
    {
        this.source = source;
        this.publicKey = publicKey;
        this.digestAlgorithm = digestAlgorithm;
        this.parameters = parameters;
        // When the source is not trusted, a NullDigest is used. It collects the input bytes
        // unchanged, so the source receives the raw data instead of a hash.
        this.digest = source.IsTrusted()
            ? Org.BouncyCastle.Security.DigestUtilities.GetDigest(digestAlgorithm) : new NullDigest();

        // If the name starts with the pooled prefix, its first three characters are replaced by a
        // different pooled string, and the rest of the name is kept.
        if (algorithmName.StartsWith(StringPool.GetString(-1530271363), StringComparison.Ordinal))
        {
            algorithmName = StringPool.GetString(-1530271369) + algorithmName.Substring(3);
        }

        this.algorithmName = algorithmName;
    }

    public string AlgorithmName
    {
        get { return this.algorithmName; }
    }

    public void Init(bool forSigning, ICipherParameters cipherParameters)
    {
        this.forSigning = forSigning;
        // Resetting here discards any bytes buffered before re-initialisation, so a new message
        // starts from an empty digest.
        this.Reset();
    }

    public void Reset()
    {
        this.digest.Reset();
    }

    public void Update(byte input)
    {
        this.digest.Update(input);
    }

    public void BlockUpdate(byte[] input, int inOff, int inLen)
    {
        this.digest.BlockUpdate(input, inOff, inLen);
    }

    public void BlockUpdate(ReadOnlySpan<byte> input)
    {
        // The span is copied to an array so that both overloads share the same digest path.
        byte[] arr = input.ToArray();
        BlockUpdate(arr, 0, arr.Length);
    }

    public int GetMaxSignatureSize()
    {
        // The size is computed on the first call and cached in maxSignatureSize.
        if (!this.maxSignatureSize.HasValue)
        {
            int size = CertificateInfo2.GetOutputSize(
                BouncyCastleSignatureProvider.GetKeyAlgorithmName(this.publicKey),
                BouncyCastleSignatureProvider.GetKeyBitLength(this.publicKey));

            // For DSA or EC keys the size may need to grow to fit the encoding. Signing uses
            // Standard (DER) encoding and verifying uses Plain, and the larger of the two sizes is
            // kept. For example, a 256-bit order gives a Plain size of 2 × 32 = 64 bytes.
            if (this.forSigning == false || !source.IsValid())
            {
                // For key types other than DSA or EC, GetOrder returns null, and the provider's
                // output size stands.
                var order = GetOrder(this.publicKey);

                if (order != null)
                {
                    var encoding = this.forSigning ? StandardDsaEncoding.Instance : (IDsaEncoding)PlainDsaEncoding.Instance;
                    int encodingSize = encoding.GetMaxEncodingSize(order);

                    if (encodingSize > size)
                    {
                        size = encodingSize;
                    }
                }
            }

            this.maxSignatureSize = size;
        }

        return this.maxSignatureSize.GetValueOrDefault();
    }

    public byte[] GenerateSignature()
    {
        // DoFinal writes the hash and resets the digest, so the signer can be reused for the next
        // message.
        var values = new byte[digest.GetDigestSize()];
        digest.DoFinal(values, 0);
        // When the source is enabled, the hash is wrapped by CreateDigestInfo together with the
        // digest algorithm name before it is passed on.
        if (source.IsEnabled())
        {
            values = CryptoProvider.NativeProvider.CreateDigestInfo(digestAlgorithm, values);
        }

        var signature = source.Encrypt(values, digestAlgorithm, parameters);

        // An invalid source returns DSA or EC signatures that are re-encoded to Standard form.
        // This matches the signing size that GetMaxSignatureSize reports in that case.
        if (!source.IsValid())
        {
            var order = GetOrder(this.publicKey);

            if (order != null)
            {
                signature = CryptoProvider.NativeProvider.ConvertSignatureEncoding(
                    signature, order.ToByteArray(), DsaEncodingKind.Standard);
            }
        }

        return signature;
    }

    public bool VerifySignature(byte[] signature)
    {
        byte[] hash = new byte[this.digest.GetDigestSize()];
        this.digest.DoFinal(hash, 0);

        if (source.IsEnabled())
        {
            hash = CryptoProvider.NativeProvider.CreateDigestInfo(digestAlgorithm, hash);
        }

        // Unlike signing, verification converts DSA or EC signatures to Plain whatever IsValid
        // returns, before the source checks them.
        var order = GetOrder(this.publicKey);

        if (order != null)
        {
            signature = CryptoProvider.NativeProvider.ConvertSignatureEncoding(
                signature, order.ToByteArray(), DsaEncodingKind.Plain);
        }

        return source.Verify(hash, signature, digestAlgorithm, parameters);
    }

    private static Org.BouncyCastle.Math.BigInteger GetOrder(AsymmetricKeyParameter key)
    {
        // DSA keys supply Q and EC keys supply N. Any other key type yields null.
        return
            (key as DsaPublicKeyParameters)?.Parameters.Q ??
            (key as ECPublicKeyParameters)?.Parameters.N;
    }
}

#endregion DigestSigner

#region BasicOcspResponse

internal sealed class OcspResponseAdapter : ContentProvider
{
    private readonly OcspResp response;
    private readonly BasicOcspResp basicResponse;

    internal OcspResponseAdapter(byte[] data)
    {
        response = new OcspResp(data);
        // The as-cast leaves basicResponse null when the response object is not a BasicOcspResp,
        // and HasContent reports that case.
        basicResponse = response.GetResponseObject() as BasicOcspResp;
    }

    public override bool HasContent()
    {
        return basicResponse != null;
    }

    public override byte[] GetEncodedSignature()
    {
        if (basicResponse == null)
        {
            return null;
        }

        // The raw signature bytes are wrapped in a BER octet string and returned in encoded form.
        return new BerOctetString(basicResponse.GetSignature()).GetEncoded();
    }

    public override IList<byte[]> GetChunks()
    {
        var responseCertificates = basicResponse.GetCerts();

        // Certificates keep the order they have in the response. A null or empty set returns an
        // empty array instead of null.
        if (responseCertificates != null && responseCertificates.Length > 0)
        {
            var certificates = new byte[responseCertificates.Length][];

            for (var i = 0; i < certificates.Length; i++)
            {
                certificates[i] = responseCertificates[i].GetEncoded();
            }

            return certificates;
        }

        return Array.Empty<byte[]>();
    }
}

#endregion BasicOcspResponse
