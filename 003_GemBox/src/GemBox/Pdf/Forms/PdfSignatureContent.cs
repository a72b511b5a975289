/*
 * Wraps the encoded CMS signed data of a PDF signature and decodes it once, on first use, through
 * CmsSignedData; most other members read from that decoded object. Format and GetHash branch on
 * the encapsulated content type to tell apart timestamp tokens, signatures whose content is an
 * embedded hash, and detached signatures. Signer-related members expect exactly one signer info,
 * because Single throws on zero or several. Certificates, revocation data, policy and timestamp
 * are built lazily and cached in fields. Byte arrays are handed out as copies, except through
 * RawDataUnsafe.
 */
using System.Diagnostics;
using GemBox.Cryptography.Adobe;
using GemBox.Cryptography.Cms;
using GemBox.Cryptography.Etsi;
using GemBox.Cryptography.Tsp;
using GemBox.Pdf.Security;
using Oid = GemBox.Cryptography.Oid;

namespace GemBox.Pdf.Forms;

internal class PdfSignatureContent
{
    #region Fields

    /// <summary>
    /// The encoded signature as received; it is never replaced, and GetRawData falls back to it
    /// when decoding fails.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] rawData;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CmsSignedData? cmsSignedData;

    /// <summary>
    /// Set together with validationInfo by InitializeValidationInfo; stays null when the signer
    /// info names no certificate.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfCertificate? signerCertificate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfSignatureValidationInfo? validationInfo;

    /// <summary>
    /// IsDefined, not a null check, guards the lookup, so an absent attribute kept as null is not
    /// searched for again on each access.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Defined<PdfSignaturePolicyIdentifier?> policyIdentifier;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Defined<PdfTimestampSignatureContent?> timestampToken;

    #endregion

    #region Construction

    internal PdfSignatureContent(byte[] rawData) => this.rawData = rawData;

    #endregion

    #region Properties

    /// <summary>
    /// Decoded on first access and cached. A decoding failure reaches the caller and assigns
    /// nothing, so the next access tries again.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected CmsSignedData CmsSignedData => cmsSignedData ??= PdfCryptoService.Default.DecodeCmsSignedData(rawData, true);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfSignatureFormat Format
    {
        get
        {
            // Any failure, such as undecodable data or a signer info count other than one, yields
            // Unknown instead of an exception.
            try
            {
                var signedData = CmsSignedData;
                var encapsulatedContent = signedData.EncapsulatedContent;

                switch (encapsulatedContent.ContentType.Value)
                {
                    case Oid.TSTInfo:
                        return PdfSignatureFormat.RFC3161;
                    // Non-empty Data content is an embedded hash, which GetHash reads as SHA-1.
                    // Empty content means a detached signature, classed below by its signed
                    // attributes.
                    case Oid.Data when encapsulatedContent.Content.Length != 0:
                        return PdfSignatureFormat.PKCS7_SHA1;
                    case Oid.Data:
                        var signerInfo = signedData.SignerInfos.Single();
                        // Either of these two signed attributes marks the signature as CAdES; with
                        // neither, it is plain PKCS7.
                        return signerInfo.GetAttributeValue("1.2.840.113549.1.9.16.2.12", true) != null || signerInfo.GetAttributeValue("1.2.840.113549.1.9.16.2.47", true) != null ? PdfSignatureFormat.CAdES : PdfSignatureFormat.PKCS7;
                    default:
                        return PdfSignatureFormat.Unknown;
                }
            }
            catch
            {
                return PdfSignatureFormat.Unknown;
            }
        }
    }

    public PdfCertificate? SignerCertificate
    {
        get
        {
            // validationInfo, not signerCertificate, is checked, because the certificate may stay
            // null after initialization.
            if (validationInfo is null)
                InitializeValidationInfo();

            return signerCertificate;
        }
    }

    public PdfSignatureValidationInfo ValidationInfo
    {
        get
        {
            if (validationInfo is null)
                InitializeValidationInfo();

            return validationInfo;
        }
    }

    /// <summary>
    /// Unlike Format, this does not catch: it throws on undecodable data or on a signer info count
    /// other than one.
    /// </summary>
    public PdfHashAlgorithm HashAlgorithm => PdfCryptoService.ToHashAlgorithm(CmsSignedData.SignerInfos.Single().HashAlgorithm.Value);

    public PdfRSASignaturePadding? RSASignaturePadding
    {
        get
        {
            // PSS maps to Pss, the listed RSA identifiers map to Pkcs1, and any other algorithm
            // maps to null.
            switch (CmsSignedData.SignerInfos.Single().SignatureAlgorithm.Value)
            {
                case Oid.RFC4056_id_rsassa_pss:
                    return PdfRSASignaturePadding.Pss;
                case Oid.RFC4055_RSA_Encryption:
                case "1.2.840.113549.1.1.5":
                case Oid.RFC4055_SHA256_RSA_Encryption:
                case Oid.RFC4055_SHA384_RSA_Encryption:
                case Oid.RFC4055_SHA512_RSA_Encryption:
                case "1.3.36.3.3.1.2":
                    return PdfRSASignaturePadding.Pkcs1;
                default:
                    return null;
            }
        }
    }

    public PdfSignaturePolicyIdentifier? PolicyIdentifier
    {
        get
        {
            if (!policyIdentifier.IsDefined)
            {
                var attributeValue = CmsSignedData.SignerInfos.Single().GetAttributeValue<SignaturePolicyId>(Oid.EtsSigPolicyID, true, PdfCryptoService.Default);
                policyIdentifier = attributeValue != null ? new PdfSignaturePolicyIdentifier(attributeValue) : null;
            }

            return policyIdentifier;
        }
    }

    /// <summary>
    /// Returns a copy of the signer's signature bytes, so callers cannot change the decoded data.
    /// </summary>
    public byte[] Value => (byte[])CmsSignedData.SignerInfos.Single().Signature.Clone();

    public PdfSignatureContent? TimestampToken
    {
        get
        {
            if (!timestampToken.IsDefined)
            {
                var attributeValue = CmsSignedData.SignerInfos.Single().GetAttributeValue(Oid.SignatureTimeStampToken, false);
                // A present attribute is wrapped as nested signature content, so the timestamp's
                // own format, certificates and hash can be read the same way.
                timestampToken = attributeValue != null ? new PdfTimestampSignatureContent(attributeValue) : null;
            }

            return timestampToken;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal byte[] EncapsulatedContent => CmsSignedData.EncapsulatedContent.Content;

    /// <summary>
    /// Exposes the stored array without copying; callers must not modify it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal byte[] RawDataUnsafe => rawData;

    #endregion

    #region Methods

    public byte[] GetRawData()
    {
        byte[] encoding;

        try
        {
            // Prefers the encoding held by the decoded message. If decoding throws, the stored
            // bytes are used instead, and either way a copy is returned.
            encoding = CmsSignedData.EncodedMessage;
        }
        catch
        {
            encoding = rawData;
        }

        return (byte[])encoding.Clone();
    }

    public byte[]? GetHash(out PdfHashAlgorithm hashAlgorithm)
    {
        try
        {
            var signedData = CmsSignedData;
            var encapsulatedContent = signedData.EncapsulatedContent;

            switch (encapsulatedContent.ContentType.Value)
            {
                // The embedded content is itself the hash, always reported as SHA-1.
                case Oid.Data when encapsulatedContent.Content.Length != 0:
                    hashAlgorithm = PdfHashAlgorithm.SHA1;
                    return (byte[])encapsulatedContent.Content.Clone();
                case Oid.TSTInfo:
                    // For a timestamp token, hash and algorithm both come from the TSTInfo message
                    // imprint.
                    var messageImprint = PdfCryptoService.Default.DecodeTstInfoMessageImprint(encapsulatedContent.Content);
                    hashAlgorithm = PdfCryptoService.ToHashAlgorithm(messageImprint.HashAlgorithm.Value);
                    return (byte[])messageImprint.HashedMessage.Clone();
                case Oid.Data:
                    var signerInfo = signedData.SignerInfos.Single();
                    hashAlgorithm = PdfCryptoService.ToHashAlgorithm(signerInfo.HashAlgorithm.Value);
                    // For a detached signature, the hash is read from a signed attribute and is
                    // null when that attribute is missing.
                    return (byte[]?)signerInfo.GetAttributeValue<byte[]>("1.2.840.113549.1.9.4", true, PdfCryptoService.Default)?.Clone();
                default:
                    // For an unknown content type there is no hash, but the signer's algorithm is
                    // still reported; if that lookup throws, the catch below gives Unknown.
                    hashAlgorithm = HashAlgorithm;
                    return null;
            }
        }
        catch
        {
            hashAlgorithm = PdfHashAlgorithm.Unknown;
            return null;
        }
    }

    /// <summary>
    /// Delegates to Format, so it does not throw on undecodable data.
    /// </summary>
    public override string ToString() => Format.ToString();

    private void InitializeValidationInfo()
    {
        var cmsSignedData = CmsSignedData;
        var signerInfo = cmsSignedData.SignerInfos.Single();
        // Revocation data archived in a signed attribute. When it is absent, null CRL and OCSP
        // sequences are passed on.
        var ria = signerInfo.GetAttributeValue<RevocationInfoArchival>(Oid.RevocationInfoArchival, true, PdfCryptoService.Default);

        var vi = new PdfSignatureValidationInfo(
            cmsSignedData.DigitalIds.Select(digitalId => new PdfCertificate((byte[])digitalId.Source)),
            ria?.CertificateRevocationLists.Select(crl => new PdfCertificateRevocationList(crl)),
            ria?.OnlineCertificateStatusProtocolResponses.Select(ocspResponse => new PdfOnlineCertificateStatusProtocolResponse(ocspResponse)));

        // Takes the wrapper at the signer's index in DigitalIds, which matches only while
        // Certificates keeps the order of the sequence passed in.
        if (signerInfo.DigitalId != null)
            signerCertificate = vi.Certificates[cmsSignedData.DigitalIds.IndexOf(signerInfo.DigitalId)];

        // Assigned last, so the getters' null check treats initialization as complete only after
        // signerCertificate has been set.
        validationInfo = vi;
    }

    #endregion
}
