/*
 * Each protected override of CryptoProvider either answers at once with a NotSupported or
 * NotAvailable status, or hands off to a private static helper built on SignedCms, CmsSigner, the
 * Rfc3161 types or SignatureEngine. Most of these hand-offs first check the shared
 * IsCmsSignerSupported flag, which the static constructor sets. Incoming certificate sources are
 * wrapped in CertificateHandle and disposed in finally blocks. X509Certificate2 objects produced
 * while decoding CMS data are Reset there as well. Attributes move between Recipient and
 * CryptographicAttributeObject through CreateAttribute and ReadAttribute(s).
 */
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

// Cryptographic provider built on the .NET CMS/PKCS#7 APIs: certificate loading,
// CMS signing and signature verification, and RFC 3161 timestamp handling.
internal sealed partial class CmsSignatureProvider : CryptoProvider
{
    // DigestInfo ASN.1 prefixes for each supported digest algorithm.
    private static readonly Dictionary<string, byte[]> s_nameAsn1Map;

    /// <summary>
    /// Set once by the static constructor. When false, most operations return NotAvailable before
    /// any CMS helper is called.
    /// </summary>
    private static readonly bool IsCmsSignerSupported;

    static CmsSignatureProvider()
    {
        // Keys are digest names matched with the dictionary's default ordinal, case-sensitive
        // comparison. ComputeMac is the only reader and places the matching byte array in front of
        // a raw digest.
        s_nameAsn1Map = new()
        {
            { ResourceStrings.ResolveString(1898328138), new byte[] { 0x30, 32 , 0x30, 12, 0x06, 8, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 2, 5, 5, 0, 0x04, 16 } },
            { ResourceStrings.ResolveString(1898328172), new byte[] { 0x30, 33 , 0x30, 9, 0x06, 5, 0x2B, 0x0E, 3, 2, 0x1A, 5, 0, 0x04, 20 } },
            { ResourceStrings.ResolveString(1898331565), new byte[] { 0x30, 49 , 0x30, 13, 0x06, 9, 0x60, 0x86, 0x48, 1, 0x65, 3, 4, 2, 1, 5, 0, 0x04, 32 } },
            { ResourceStrings.ResolveString(1898328167), new byte[] { 0x30, 65 , 0x30, 13, 0x06, 9, 0x60, 0x86, 0x48, 1, 0x65, 3, 4, 2, 2, 5, 0, 0x04, 48 } },
            { ResourceStrings.ResolveString(1898328212), new byte[] { 0x30, 81 , 0x30, 13, 0x06, 9, 0x60, 0x86, 0x48, 1, 0x65, 3, 4, 2, 3, 5, 0, 0x04, 64 } },
        };

        // Only a FileNotFoundException whose file name starts with the resolved prefix counts as
        // CMS being unavailable. Any other failure escapes the static constructor and surfaces as
        // a TypeInitializationException on first use of the class.
        try
        {
            // Presence of CmsSigner means the CMS signing pipeline is available in this runtime.
            IsCmsSignerSupported = GetIsCmsSignerSupported();
        }
        catch (FileNotFoundException e) when (e.FileName!.StartsWith(ResourceStrings.ResolveString(1898326581), StringComparison.Ordinal))
        {
            IsCmsSignerSupported = false;
        }
    }

    public CmsSignatureProvider() : base() { }

    /// <summary>
    /// typeof never yields null, so whenever this runs it returns true. A missing assembly appears
    /// instead as a FileNotFoundException when this method, which references CmsSigner, is compiled
    /// and called; the filter in the static constructor catches it.
    /// </summary>
    private static bool GetIsCmsSignerSupported()
        => typeof(CmsSigner) != null;

    public override string GetName()
        => ResourceStrings.ResolveString(1898326599);

    public override string DescribeCompact()
        => ResourceStrings.ResolveString(1898326687);

    /// <summary>
    /// Reports whether the certificate has a private key, together with its extracted details. The
    /// handle is disposed in finally, even if reading throws.
    /// </summary>
    protected override Result<ProfileEntry> CreateKeyHandle(ICryptoProvider certificateData)
    {
        var certificate = new CertificateHandle(certificateData);
        try
        {
            return new(new ProfileEntry(certificate.GetCertificate2().HasPrivateKey, GetCertificateAlgorithms(certificate.GetCertificate2())));
        }
        finally
        {
            certificate.Dispose();
        }
    }

    /// <summary>
    /// Same as CreateKeyHandle, but without the private-key flag.
    /// </summary>
    protected override Result<CertificateInfo> ImportKey(ICryptoProvider certificateData)
    {
        var certificate = new CertificateHandle(certificateData);
        try
        {
            return new(GetCertificateAlgorithms(certificate.GetCertificate2()));
        }
        finally
        {
            certificate.Dispose();
        }
    }

    /// <summary>
    /// Parses every certificate in the serialized collection and returns one CertificateInfo per
    /// certificate, in collection order.
    /// </summary>
    protected override Result<CertificateInfo[]> ImportKeys(byte[] serializedCertificates)
    {
        var certificates = new X509Certificate2Collection();
        certificates.Import(serializedCertificates);

        var algorithms = new CertificateInfo[certificates.Count];

        for (var i = 0; i < algorithms.Length; i++)
        {
            var certificate = certificates[i];
            algorithms[i] = GetCertificateAlgorithms(certificate);
            // Releases the certificate's handle once its details are read; only the extracted
            // CertificateInfo is returned.
            certificate.Reset();
        }

        return new(algorithms);
    }

    /// <summary>
    /// Operations answered with a status like this do no work; the caller receives a status instead
    /// of an exception.
    /// </summary>
    protected override Result<BinaryPayload> HashData(byte[] signedData)
        => new(ResultStatus.NotSupported);

    protected override Result<OcspResponseData2> ParseEnvelope(byte[] signedData)
        => new(ResultStatus.NotSupported);

    protected override Result<byte[]> ExportKey(CertificateInfo algorithms, string hashName, bool signedAttributes)
        => new(ResultStatus.NotAvailable);

    /// <summary>
    /// Order matters. A header that is both exportable and in the user key set is rejected with
    /// NotSupported even when CMS support is missing; NotAvailable is reported only after that
    /// check.
    /// </summary>
    protected override Result<byte[]> SignStream(SignerInfo2 signature, Stream contentData, bool additionalData)
    {
        var signingCertificateWrapper = signature.GetHeader();
        if (signingCertificateWrapper.IsExportable() && signingCertificateWrapper.IsUserKeySet())
            return new(ResultStatus.NotSupported);

        if (!IsCmsSignerSupported)
            return new(ResultStatus.NotAvailable);

        // additionalData becomes SignCore's detachedSignature flag, so true leaves the content out
        // of the encoded message.
        return SignCore(signature, contentData, additionalData);
    }

    /// <summary>
    /// A null content stream means the content is expected inside signedData; see VerifyCore.
    /// </summary>
    protected override Result<bool> VerifyStream(byte[] signedData, Stream contentData)
    {
        if (!IsCmsSignerSupported)
            return new(ResultStatus.NotAvailable);

        return VerifyCore(signedData, contentData);
    }

    protected override Result<byte[]> EncryptForRecipients(byte[] signedData, ICollection<Recipient> additionalContentVerifier)
        => new(ResultStatus.NotSupported);

    /// <summary>
    /// counterProcessingData true is refused before the availability check. verificationData
    /// decides whether DecodeCore re-encodes the message or passes receiptData back as the raw
    /// bytes.
    /// </summary>
    protected override Result<ParseResult> DecodeBlock(byte[] receiptData, bool verificationData, bool counterProcessingData)
    {
        if (counterProcessingData)
            return new(ResultStatus.NotSupported);

        if (!IsCmsSignerSupported)
            return new(ResultStatus.NotAvailable);

        return DecodeCore(receiptData, verificationData);
    }

    protected override Result<AlgorithmIdentifier2> ParseRecord(byte[] receiptData)
    {
        if (!IsCmsSignerSupported)
            return new(ResultStatus.NotAvailable);

        return ParseTimestampToken(receiptData);
    }

    protected override Result<X509Certificate2> LoadCertificate(CspParameters cryptoServiceProviderParameters)
    {
        if (!IsCmsSignerSupported)
            return new(ResultStatus.NotAvailable);

        return LoadCertificateCore(cryptoServiceProviderParameters);
    }

    /// <summary>
    /// The result is the prefix followed by leaf. With a 19-byte prefix and a 32-byte leaf, the
    /// output is 51 bytes: the prefix at 0–18 and the leaf at 19–50. An unknown name returns a
    /// result carrying NotSupportedException rather than throwing.
    /// </summary>
    protected override Result<byte[]> ComputeMac(string nameOfAlgorithm, byte[] leaf)
    {
        if (s_nameAsn1Map.TryGetValue(nameOfAlgorithm, out var identifier))
        {
            var digestInfo = new byte[identifier.Length + leaf.Length];

            Buffer.BlockCopy(identifier, 0, digestInfo, 0, identifier.Length);
            Buffer.BlockCopy(leaf, 0, digestInfo, identifier.Length, leaf.Length);

            return new(digestInfo);
        }

        return new(new NotSupportedException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898326743), nameOfAlgorithm)));
    }

    protected override Result<byte[]> EncryptData(byte[] messageHash, byte[] rand, DsaEncodingKind bitsOfPrime)
        => new(ResultStatus.NotSupported);

    protected override Result<object> DeserializeValue(byte[] data, Type type)
    {
        if (!IsCmsSignerSupported)
            return new(ResultStatus.NotAvailable);

        return DeserializeCore(data, type);
    }

    protected override Result<byte[]> SerializeValue(object parameters, bool embeddingKeyPairs)
        => new(ResultStatus.NotSupported);

    protected override Result<byte[]> CreateSignedMessage(SignerIdentity timestampClient, byte[] data, string digestMethod, string tsaRequestPolicy, byte[] tsaRequestNonce, bool requestSignerCertificates, X509ExtensionCollection? tsaExtensionCollection)
    {
        if (!IsCmsSignerSupported)
            return new(ResultStatus.NotAvailable);

        return CreateTimestamp(timestampClient, data, digestMethod, tsaRequestPolicy, tsaRequestNonce, requestSignerCertificates, tsaExtensionCollection);
    }

    protected override Result<byte[]> CreateEnvelope(IDataCipher keyType, string keyId, ICryptoProvider certificateFileValue, ICryptoProvider privateKeyFileValue, string encryptionPassword)
        => new(ResultStatus.NotSupported);

    /// <summary>
    /// Hashes data with digestAlgorithm through BinaryText.ComputeHash, then signs that hash with
    /// the certificate's private key. One digest name is refused up front. A certificate without a
    /// private key gives Error, and a null signature or a NotSupportedException gives NotSupported;
    /// other exceptions propagate. The handle is disposed on every path, early returns included.
    /// </summary>
    protected override Result<byte[]> WrapKey(byte[] data, ICryptoProvider privateKey, string digestAlgorithm, object algorithmSpecificData)
    {
        if (digestAlgorithm == ResourceStrings.ResolveString(1898328188))
            return new(ResultStatus.NotSupported);

        var certificate = new CertificateHandle(privateKey);

        try
        {
            if (!certificate.GetCertificate2().HasPrivateKey)
                return new(ResultStatus.Error);

            try
            {
                var signatureBytes = SignatureEngine.Sign(certificate.GetCertificate2(), BinaryText.ComputeHash(digestAlgorithm, data), digestAlgorithm, algorithmSpecificData);
                if (signatureBytes != null)
                    return new(signatureBytes);

                return new(ResultStatus.NotSupported);
            }
            catch (NotSupportedException)
            {
                return new(ResultStatus.NotSupported);
            }
        }
        finally
        {
            certificate.Dispose();
        }
    }

    /// <summary>
    /// Mirrors WrapKey: the same digest name is refused, the data is hashed first, and
    /// SignatureEngine checks the signature against that hash. No private key is needed.
    /// </summary>
    protected override Result<bool> VerifyData(byte[] data, byte[] signature, ICryptoProvider certificateData, string digestAlgorithm, object algorithmSpecificData)
    {
        if (digestAlgorithm == ResourceStrings.ResolveString(1898328188))
            return new(ResultStatus.NotSupported);

        var certificate = new CertificateHandle(certificateData);

        try
        {
            return new(SignatureEngine.Verify(certificate.GetCertificate2(), BinaryText.ComputeHash(digestAlgorithm, data), signature, digestAlgorithm, algorithmSpecificData));
        }
        catch (NotSupportedException)
        {
            return new(ResultStatus.NotSupported);
        }
        finally
        {
            certificate.Dispose();
        }
    }

    protected override Result<byte[]> IssueCertificate(string subject, object publicKeyParameters, ICryptoProvider signingPrivateKey, System.DateTimeOffset begin, System.DateTimeOffset end, byte[] serialNumber, X509ExtensionCollection ext, string digestAlgorithm, object algorithmSpecificData)
    {
        if (!IsCmsSignerSupported)
            return new(ResultStatus.NotAvailable);

        return IssueCertificateCore(subject, publicKeyParameters, signingPrivateKey, begin, end, serialNumber, ext, digestAlgorithm, algorithmSpecificData);
    }

    /// <summary>
    /// encodedParameters must be a DER OCTET STRING, which DecodeEcPublicKey unwraps.
    /// </summary>
    protected override Result<object> UnwrapValue(byte[] encodedKey, byte[] encodedParameters)
    {
        if (!IsCmsSignerSupported)
            return new(ResultStatus.NotAvailable);

        return DecodeEcPublicKey(encodedKey, encodedParameters);
    }

    /// <summary>
    /// Copies each extension's OID value, critical flag and raw bytes into a new array in the
    /// certificate's order. It then builds CertificateInfo from the subject and issuer names,
    /// serial number, validity, public key OID and encoded certificate. The eighth argument is
    /// always null here.
    /// </summary>
    private static CertificateInfo GetCertificateAlgorithms(X509Certificate2 certificate)
    {
        var publicKey = certificate.Extensions;
        var certificateExtensions = new X509Extension2[publicKey.Count];

        for (var i = 0; i < certificateExtensions.Length; i++)
        {
            var extension = publicKey[i];
            certificateExtensions[i] = new X509Extension2(extension.Oid!.Value, extension.Critical, extension.RawData);
        }

        return new CertificateInfo(
            new DistinguishedName(certificate.SubjectName.RawData),
            new DistinguishedName(certificate.IssuerName.RawData),
            certificate.SerialNumber,
            certificate.NotBefore,
            certificate.NotAfter,
            certificate.PublicKey.Oid!,
            certificateExtensions,
            null,
            certificate.RawData
        );
    }

    /// <summary>
    /// Builds one CmsSigner from the header certificate, adds extra certificates and attributes,
    /// signs the fully buffered content and returns the encoded SignedCms. Every CertificateHandle
    /// created here is disposed in finally, whichever path returns.
    /// </summary>
    private static Result<byte[]> SignCore(SignerInfo2 signature, Stream? contentData, bool detachedSignature)
    {
        CertificateHandle? signingCertificateWrapper = default;
        HashSet<CertificateHandle>? certificateWrappers = default;

        try
        {
            signingCertificateWrapper = new CertificateHandle(signature.GetHeader());
            // One specific key algorithm combined with one specific tag value is rejected before
            // any signing objects are created.
            if (signingCertificateWrapper.GetCertificate2().PublicKey.Oid.Value == ResourceStrings.ResolveString(1898331329))
                if (signature.GetTag()?.ToString() == ResourceStrings.ResolveString(1898331554))
                    return new(ResultStatus.NotSupported);

            // A null label falls back to a default digest name, the same string that keys one
            // entry of s_nameAsn1Map. A name FindOid cannot resolve yields an
            // InvalidOperationException result that includes the label.
            var type = BinaryText.ContentTypes.FindOid(signature.GetLabel() ?? ResourceStrings.ResolveString(1898331565));
            if (type == null)
                return new(new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898328545), signature.GetLabel())));

            // A CspParameters-backed header identifies the signer by subject key identifier; any
            // other header uses issuer and serial number.
            var useCng = signature.GetHeader().GetCertificate() is CspParameters;

            // IncludeOption None stops CmsSigner from adding certificates by itself; the
            // certificate list is filled explicitly below.
            var signer = new CmsSigner(useCng ? SubjectIdentifierType.SubjectKeyIdentifier : SubjectIdentifierType.IssuerAndSerialNumber, signingCertificateWrapper.GetCertificate2())
            {
                IncludeOption = X509IncludeOption.None,
                DigestAlgorithm = type
            };

            // For exportable headers, the private key is taken from the wrapper and set directly
            // on the signer.
            if (signature.GetHeader().IsExportable())
                signer.PrivateKey = signingCertificateWrapper.GetKeyAlgorithm();

            // The signing certificate is embedded only when the header is not CSP-backed, while
            // extra headers are always embedded. The HashSet drops duplicates by CertificateHandle
            // equality. A rejected duplicate is disposed at once, because the finally block
            // disposes only set members.
            if (!useCng || signature.GetHeaders().Count > 0)
            {
                certificateWrappers = new();

                if (!useCng)
                    certificateWrappers.Add(signingCertificateWrapper);

                foreach (var additionalCertificate in signature.GetHeaders())
                {
                    var certificateWrapper = new CertificateHandle(additionalCertificate);

                    if (!certificateWrappers.Add(certificateWrapper))
                        certificateWrapper.Dispose();
                }

                foreach (var certificateWrapper in certificateWrappers)
                    signer.Certificates.Add(certificateWrapper.GetCertificate2());
            }

            foreach (var signedAttribute in signature.GetChunks())
                signer.SignedAttributes.Add(CreateAttribute(signedAttribute));

            foreach (var unsignedAttribute in signature.GetTrailers())
                signer.UnsignedAttributes.Add(CreateAttribute(unsignedAttribute));

            // Sign the contents.
            var signedCms = new SignedCms(new ContentInfo(StreamExtensions3.ToByteArrayFast(contentData!)), detachedSignature);
            // silent is false, so the platform may prompt the user for access to the private key.
            signedCms.ComputeSignature(signer, false);

            return new(signedCms.Encode());
        }
        finally
        {
            signingCertificateWrapper?.Dispose();

            if (certificateWrappers != null)
                foreach (var certificateWrapper in certificateWrappers)
                    certificateWrapper.Dispose();
        }
    }

    private static Result<bool> VerifyCore(byte[] signedData, Stream? contentData)
    {
        SignedCms? signedCms = default;

        try
        {
            // With a stream, the message is treated as detached and checked against the buffered
            // content. Without one, detached is false and Decode takes the content from signedData
            // itself.
            signedCms = new SignedCms(new ContentInfo(contentData != null ? StreamExtensions3.ToByteArrayFast(contentData) : Array.Empty<byte>()), contentData != null);
            signedCms.Decode(signedData);

            try
            {
                // verifySignatureOnly true checks the signatures but not certificate chains or
                // validity.
                signedCms.CheckSignature(verifySignatureOnly: true);

                return new(true);
            }
            catch (CryptographicException e) when (e.Message.Contains(ResourceStrings.ResolveString(1898326761)))
            {
                // A CryptographicException whose message contains a given text becomes a result:
                // NotSupported for exactly one signer whose key algorithm matches a given OID and
                // whose digest differs from a given name, otherwise false. Other exceptions
                // propagate.
                if (signedCms.SignerInfos.Count == 1)
                {
                    var signerInfo = signedCms.SignerInfos[0];
                    if (signerInfo != null
                        && signerInfo.Certificate!.PublicKey.Oid!.Value == ResourceStrings.ResolveString(1898331422)
                        && signerInfo.DigestAlgorithm!.Value != ResourceStrings.ResolveString(1898328285))
                        return new(ResultStatus.NotSupported);
                }

                return new(false);
            }
        }
        finally
        {
            // Decoded certificates are Reset on every exit, exceptions included.
            if (signedCms != null)
                foreach (var certificate in signedCms.Certificates)
                    certificate.Reset();
        }
    }

    /// <summary>
    /// Decodes an existing message, appends each attribute to the first signer's unsigned
    /// attributes and re-encodes it without recomputing any signature. At least one signer must be
    /// present.
    /// </summary>
    private static Result<byte[]> AddUnsignedAttributes(byte[] existingSignedData, ICollection<Recipient> unsignedAttributes)
    {
        SignedCms? signedCms = default;

        try
        {
            signedCms = new SignedCms(new ContentInfo(Array.Empty<byte>()), false);
            signedCms.Decode(existingSignedData);

            var signerInfo = signedCms.SignerInfos[0];
            foreach (var unsignedAttribute in unsignedAttributes)
                signerInfo.UnsignedAttributes.Add(CreateAttribute(unsignedAttribute));

            return new(signedCms.Encode());
        }
        finally
        {
            if (signedCms != null)
                foreach (var certificate in signedCms.Certificates)
                    certificate.Reset();
        }
    }

    /// <summary>
    /// Decodes receiptData as a SignedCms and returns its version, content type and content, its
    /// certificates and the details of each signer.
    /// </summary>
    private static Result<ParseResult> DecodeCore(byte[] receiptData, bool verificationData)
    {
        SignedCms? signedCms = default;
        Dictionary<X509Certificate2, ICryptoProvider>? certificates = default;

        try
        {
            signedCms = new SignedCms(new ContentInfo(Array.Empty<byte>()), false);
            signedCms.Decode(receiptData);

            ICryptoProvider[] certificateData;

            if (signedCms.Certificates.Count > 0)
            {
                certificates = new();

                // Create a copy of CMS certificates, but fix duplicates if any.
                foreach (var certificate in signedCms.Certificates)
                {
                    // Keys use X509Certificate2 equality, so a certificate that appears twice is
                    // stored once. The extra instance is Reset immediately, because nothing else
                    // would release it.
                    if (!certificates.ContainsKey(certificate))
                    {
                        // Each kept certificate is exposed as a CertificateSource over its raw
                        // bytes, so all the X509Certificate2 keys can be Reset in finally.
                        certificates.Add(certificate, new CertificateSource(certificate.RawData));
                    }
                    else
                    {
                        certificate.Reset();
                    }
                }

                certificateData = new ICryptoProvider[certificates.Count];
                certificates.Values.CopyTo(certificateData, 0);
            }
            else
            {
                certificateData = Array.Empty<ICryptoProvider>();
            }

            var signerInfos = new PageReference[signedCms.SignerInfos.Count];

            for (var i = 0; i < signerInfos.Length; i++)
                signerInfos[i] = ReadSignerInfo(signedCms.SignerInfos[i], certificates!);

            // When verificationData is true, the re-encoded message is returned; otherwise the
            // caller's receiptData array itself.
            return new(new ParseResult(
                signedCms.Version,
                new ObjectIdentifier(signedCms.ContentInfo.ContentType.Value, signedCms.ContentInfo.Content),
                certificateData,
                signerInfos,
                verificationData ? signedCms.Encode() : receiptData
            ));
        }
        finally
        {
            if (certificates != null)
                foreach (var certificate in certificates.Keys)
                    certificate.Reset();
        }
    }

    /// <summary>
    /// Expects the DER-encoded TSTInfo rather than the whole token. Returns its message-imprint
    /// hash algorithm OID and hash bytes, or an InvalidOperationException result when decoding
    /// fails.
    /// </summary>
    private static Result<AlgorithmIdentifier2> ParseTimestampToken(byte[] data)
    {
        if (Rfc3161TimestampTokenInfo.TryDecode(data, out var tokenInfo, out var _))
            return new(new AlgorithmIdentifier2(tokenInfo!.HashAlgorithmId.Value, tokenInfo.GetMessageHash().ToArray()));

        return new(new InvalidOperationException(ResourceStrings.ResolveString(1898326801)));
    }

    /// <summary>
    /// The CmsSigner constructor resolves the certificate for the key container described by the
    /// CSP parameters; only that certificate is kept.
    /// </summary>
    private static Result<X509Certificate2> LoadCertificateCore(CspParameters cryptoServiceProviderParameters)
        => new(new CmsSigner(cryptoServiceProviderParameters).Certificate);

    /// <summary>
    /// Only byte[] is handled, read as a DER OCTET STRING, and the consumed length is discarded.
    /// Every other type gives NotSupported.
    /// </summary>
    private static Result<object> DeserializeCore(byte[] data, Type type)
    {
        if (type == typeof(byte[]))
            return new(AsnDecoder.ReadOctetString(data, AsnEncodingRules.DER, out var _));

        return new(ResultStatus.NotSupported);
    }

    private static Result<byte[]> CreateTimestamp(SignerIdentity timestampClient, byte[] data, string digestMethod, string tsaRequestPolicy, byte[] tsaRequestNonce, bool requestSignerCertificates, X509ExtensionCollection? tsaExtensionCollection)
    {
        // A null nonce means none. An empty array is replaced by 8 fresh random bytes, so new
        // byte[0] becomes a random 8-byte nonce. Any other array is used as given.
        var nonce = tsaRequestNonce == null
                        ? null
                        : tsaRequestNonce.Length == 0
                            ? RandomNumberGenerator.GetBytes(8)
                            : tsaRequestNonce;

        // The policy string serves as both the OID value and its friendly name.
        var request = Rfc3161TimestampRequest.CreateFromData(data, new HashAlgorithmName(digestMethod), tsaRequestPolicy != null ? new Oid(tsaRequestPolicy, tsaRequestPolicy) : null, (ReadOnlyMemory<byte>)nonce, requestSignerCertificates, tsaExtensionCollection);

        var tsaResponse = timestampClient.SendRequest(request.Encode());
        // ProcessResponse checks the response against this request and throws if they do not
        // match. The token is returned as an encoded SignedCms.
        var timeStamp = request.ProcessResponse(tsaResponse, out var _).AsSignedCms().Encode();

        return new(timeStamp);
    }

    /// <summary>
    /// Builds a PublicKey from an OID looked up by name, the raw key bytes and parameters unwrapped
    /// from a DER OCTET STRING, then exports only the public parameters. The using declaration
    /// disposes the ECDsa object after the export.
    /// </summary>
    private static Result<object> DecodeEcPublicKey(byte[] encodedKey, byte[] encodedParameters)
    {
        using var key = new PublicKey(
            DefaultTable.Oids.GetOid(ResourceStrings.ResolveString(1898331448)),
            new AsnEncodedData(encodedKey),
            new AsnEncodedData(AsnDecoder.ReadOctetString(encodedParameters, AsnEncodingRules.DER, out var _))
        ).GetECDsaPublicKey()!;

        return new(key.ExportParameters(false));
    }

    /// <summary>
    /// The signer's certificate is found by equality in the dictionary built by DecodeCore, so it
    /// maps to the same ICryptoProvider instance that appears in the returned certificate list. A
    /// signer without a certificate gets null.
    /// </summary>
    private static PageReference ReadSignerInfo(SignerInfo signerInfo, Dictionary<X509Certificate2, ICryptoProvider>? certificates)
    {
        return new PageReference(
            signerInfo.Version,
            signerInfo.SignerIdentifier.Type == SubjectIdentifierType.SubjectKeyIdentifier,
            signerInfo.Certificate != null ? certificates![signerInfo.Certificate] : null,
            signerInfo.DigestAlgorithm.Value!,
            ReadAttributes(signerInfo.SignedAttributes),
            GetSignatureAlgorithm(signerInfo).Value!,
            GetSignature(signerInfo),
            ReadAttributes(signerInfo.UnsignedAttributes),
            null
        );
    }

    private static Recipient ReadAttribute(CryptographicAttributeObject attribute)
    {
        var attributeValues = new byte[attribute.Values.Count][];

        for (var j = 0; j < attributeValues.Length; j++)
            attributeValues[j] = attribute.Values[j].RawData;

        return new Recipient(attribute.Oid.Value!, attributeValues);
    }

    /// <summary>
    /// Every value is wrapped with the attribute's OID, keeping the value order of the Recipient.
    /// </summary>
    private static CryptographicAttributeObject CreateAttribute(Recipient attribute)
    {
        var oid = attribute.GetOid();
        var dataCollection = new AsnEncodedDataCollection();

        for (var j = 0; j < attribute.GetValues().Count; j++)
            dataCollection.Add(new AsnEncodedData(oid, attribute.GetValues()[j]));

        return new CryptographicAttributeObject(attribute.GetOid(), dataCollection);
    }

    /// <summary>
    /// An empty collection returns the shared empty array instead of allocating.
    /// </summary>
    private static Recipient[] ReadAttributes(CryptographicAttributeObjectCollection attributes)
    {
        if (attributes.Count == 0)
            return Array.Empty<Recipient>();

        var signerAttributes = new Recipient[attributes.Count];

        for (var j = 0; j < signerAttributes.Length; j++)
            signerAttributes[j] = ReadAttribute(attributes[j]);

        return signerAttributes;
    }

    private static Oid GetSignatureAlgorithm(SignerInfo signerInfo)
    {
        return signerInfo.SignatureAlgorithm;
    }

    private static byte[] GetSignature(SignerInfo signerInfo)
    {
        return signerInfo.GetSignature();
    }

    /// <summary>
    /// Maps an asymmetric key and a hash name to a combined algorithm name: RSA and ECDsa accept
    /// three hash names, DSA accepts two. Any other key type or hash gives null. GetKeySize returns
    /// null for a null key.
    /// </summary>
    [Serializable]
    private sealed class AlgorithmNameResolver
    {
        /// <summary>
        /// These delegate types match the signatures of GetKeySize and GetAlgorithmName
        /// respectively.
        /// </summary>
        public static Func<AsymmetricAlgorithm, object, int?> KeySizeSelector;
        public static Func<AsymmetricAlgorithm, string, string> KeyNameSelector;
        public static readonly AlgorithmNameResolver Instance = new AlgorithmNameResolver();

        public AlgorithmNameResolver() : base() { }

        internal int? GetKeySize(AsymmetricAlgorithm algorithm, object state)
        {
            if (algorithm == null) return default;
            return new int?(algorithm.KeySize);
        }

        internal string GetAlgorithmName(AsymmetricAlgorithm algorithm, string hashName)
        {
            if (algorithm is RSA)
            {
                if (hashName == ResourceStrings.ResolveString(1898328285)) return ResourceStrings.ResolveString(1898329939);
                if (hashName == ResourceStrings.ResolveString(1898328265)) return ResourceStrings.ResolveString(1898330012);
                if (hashName == ResourceStrings.ResolveString(1898328339)) return ResourceStrings.ResolveString(1898330020);
                return null;
            }

            if (algorithm is DSA)
            {
                if (hashName == ResourceStrings.ResolveString(1898328285)) return ResourceStrings.ResolveString(1898330092);
                if (hashName == ResourceStrings.ResolveString(1898328265)) return ResourceStrings.ResolveString(1898329149);
                return null;
            }

            if (algorithm is ECDsa)
            {
                if (hashName == ResourceStrings.ResolveString(1898328285)) return ResourceStrings.ResolveString(1898329167);
                if (hashName == ResourceStrings.ResolveString(1898328265)) return ResourceStrings.ResolveString(1898329239);
                if (hashName == ResourceStrings.ResolveString(1898328339)) return ResourceStrings.ResolveString(1898329305);
                return null;
            }

            return null;
        }
    }

    /// <summary>
    /// Holds the inputs for issuing a certificate. CreateCertificate picks a signature generator
    /// from the key type: RSA goes through RsaAdapter, with PSS padding when the text of
    /// PaddingMode equals a given value and PKCS#1 otherwise. ECDsa goes through EcdsaKeyAdapter,
    /// and any other key returns null without calling Request.
    /// </summary>
    private sealed class CertificateBuilder
    {
        public ICryptoProvider SigningCertificate;
        public object PaddingMode;
        public DateTimeOffset NotBefore;
        public DateTimeOffset NotAfter;
        public byte[] SerialNumber;
        public CertificateRequest Request;
        public X500DistinguishedName SubjectName;

        public CertificateBuilder() : base() { }

        internal X509Certificate2 CreateCertificate(AsymmetricAlgorithm algorithm, object state)
        {
            X509SignatureGenerator generator;

            if (algorithm is RSA rsa)
                generator = X509SignatureGenerator.CreateForRSA(new RsaAdapter(SigningCertificate, rsa), PaddingMode?.ToString() == ResourceStrings.ResolveString(1898331554) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1);
            else if (algorithm is ECDsa ecdsa)
                generator = X509SignatureGenerator.CreateForECDsa(new EcdsaKeyAdapter(SigningCertificate, ecdsa));
            else
                generator = null;

            // CertificateRequest.Create takes the issuer name first, so SubjectName becomes the
            // issuer of the new certificate.
            return generator == null ? null : Request.Create(SubjectName, generator, NotBefore, NotAfter, SerialNumber);
        }
    }
}
