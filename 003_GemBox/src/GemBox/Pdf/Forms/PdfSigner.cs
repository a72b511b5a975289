/*
 * Produces the digital signature bytes for a PDF signature field from a digital ID and a set of
 * options, and fills in the signature dictionary around them. Through the signer interface,
 * InitializeSignature builds the dictionary and reserves room for the contents. GetPdfVersion
 * picks the lowest PDF version and extension level the options need, and ComputeSignature signs
 * the byte stream. Each option setter checks its value against the current SignatureLevel, and the
 * level setter rechecks every stored option, so the other options must be set before the level is
 * raised. A CmsSigner built from the options is cached and dropped whenever an option that feeds
 * it changes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Cryptography;
using GemBox.Cryptography.Adobe;
using GemBox.Cryptography.Cms;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// A signer built with the protected constructor has no Id, so a derived class must supply
    /// EstimatedSignatureContentsLength and ComputeSignature itself.
    /// </summary>
    internal class PdfSigner : IPdfSigner
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const int ESTIMATED_EXTRA_PADDING = 128;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfSignatureLevel signatureLevel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfRSASignaturePadding rsaSignaturePadding;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfTimestamper timestamper;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfSignatureValidationInfo validationInfo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfSignaturePolicyIdentifier signaturePolicyIdentifier;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string reason;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfInteger DocMDPPermission;
        /// <summary>
        /// Built lazily by the CmsSigner property; the setters of format, hash, padding, validation
        /// info and policy set it back to null so the next use rebuilds it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CmsSigner cmsSigner;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfSignatureFormat signatureFormat = PdfSignatureFormat.PKCS7;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfHashAlgorithm hashAlgorithm = PdfHashAlgorithm.SHA256;
        /// <summary>
        /// Starts as an empty string rather than null, so the DistinguishedName getter returns the
        /// empty string and falls back to the certificate subject only after null has been
        /// assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string distinguishedName = string.Empty;
        /// <summary>
        /// Defaults to the local time at which the signer is created.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTimeOffset? date = DateTime.Now;

        public bool UpdateDate { get; set; } = true;

        public string ApplicationName { get; set; } = ComponentInfo.Title;

        public string ApplicationVersion { get; set; } = ComponentInfo.Version;

        /// <summary>
        /// Leaves Id null and clears the date and application info; the signing members then throw
        /// unless a derived class overrides them.
        /// </summary>
        protected PdfSigner()
        {
            date = null;
            ApplicationName = null;
            ApplicationVersion = null;
        }

        public PdfSigner(string digitalIdFileName, string digitalIdPassword)
            : this(new PdfDigitalId(digitalIdFileName, digitalIdPassword))
        {
        }

        internal PdfSigner(byte[] digitalIdRawData, string digitalIdPassword)
            : this(new PdfDigitalId(digitalIdRawData, digitalIdPassword))
        {
        }

        public PdfSigner(object digitalIdSource)
            : this(new PdfDigitalId(digitalIdSource))
        {
        }

        /// <summary>
        /// An ID without a certificate is rejected because the CMS signer, the version choice and
        /// the size estimate all read it.
        /// </summary>
        public PdfSigner(PdfDigitalId id)
        {
            if (id == null)
                throw new ArgumentNullException(nameof(id));
            if (id.Certificate == null)
                throw new ArgumentException("The PdfDigitalId.Certificate property is not set.");

            Id = id;
        }

        public PdfDigitalId Id { get; }

        public PdfSignatureFormat SignatureFormat
        {
            get => signatureFormat;
            set
            {
                // An unchanged value skips validation and keeps the cached signer.
                if (signatureFormat != value)
                {
                    // The check runs before the store, so a rejected value leaves the old one in
                    // place.
                    VerifySignatureFormat(value, signatureLevel);
                    signatureFormat = value;
                    cmsSigner = null;
                }
            }
        }

        public PdfSignatureLevel SignatureLevel
        {
            get => signatureLevel;
            set
            {
                if (signatureLevel != value)
                {
                    // Validates every stored option against the new level first; for example,
                    // moving to PAdES_B_T while the format is PKCS7, Date is null or no
                    // Timestamper is set throws, and the level stays as it was.
                    VerifySignatureLevel(value);
                    signatureLevel = value;
                }
            }
        }

        public PdfHashAlgorithm HashAlgorithm
        {
            get => hashAlgorithm;
            set
            {
                if (hashAlgorithm != value)
                {
                    // MD5 and the enum's default value are refused for signing.
                    if (value == PdfHashAlgorithm.MD5 || value == default(PdfHashAlgorithm))
                        throw new ArgumentException("The specified hash algorithm value is not supported for creating a digital signature.");

                    // With no Id, this key-type check and the one in RSASignaturePadding are
                    // skipped.
                    if (value != PdfHashAlgorithm.SHA1 && Id?.KeyType == "1.2.840.10040.4.1")
                        throw new ArgumentException("Signer's certificate has a 'DSA' public key so hash algorithm must be 'SHA1'.");

                    hashAlgorithm = value;
                    cmsSigner = null;
                }
            }
        }

        public PdfRSASignaturePadding RSASignaturePadding
        {
            get => rsaSignaturePadding;
            set
            {
                if (rsaSignaturePadding != value)
                {
                    // Null is always accepted; a padding object is accepted only when the Id's key
                    // type is the RSA identifier.
                    if (value is not null && Id?.KeyType != "1.2.840.113549.1.1.1")
                        throw new ArgumentException("Signer's certificate doesn't have an 'RSA' public key so RSA signature padding must be null.");

                    rsaSignaturePadding = value;
                    cmsSigner = null;
                }
            }
        }

        public PdfTimestamper Timestamper
        {
            get => timestamper;
            set
            {
                if (!ReferenceEquals(timestamper, value))
                {
                    VerifyTimestamper(value, signatureLevel);
                    // The timestamper does not feed the CMS signer, so the cached signer is kept.
                    timestamper = value;
                }
            }
        }

        public PdfSignatureValidationInfo ValidationInfo
        {
            get => validationInfo;
            set
            {
                if (!ReferenceEquals(validationInfo, value))
                {
                    VerifyValidationInfo(value, signatureLevel);
                    validationInfo = value;
                    cmsSigner = null;
                }
            }
        }

        public PdfSignaturePolicyIdentifier SignaturePolicyIdentifier
        {
            get => signaturePolicyIdentifier;
            set
            {
                if (!ReferenceEquals(signaturePolicyIdentifier, value))
                {
                    VerifySignaturePolicyIdentifierAndReason(value, reason, signatureLevel);
                    signaturePolicyIdentifier = value;
                    cmsSigner = null;
                }
            }
        }

        public string Name
        {
            // Falls back to the certificate's subject common name when no name was assigned.
            get => name ?? Id?.Certificate.SubjectCommonName;
            set => name = value;
        }

        public string DistinguishedName
        {
            get => distinguishedName ?? Id?.Certificate?.Subject;
            set => distinguishedName = value;
        }

        public DateTimeOffset? Date
        {
            get => date;
            set
            {
                // Validated on every assignment, even an unchanged one; null is refused at
                // PAdES_B_B or higher.
                VerifyDate(value, signatureLevel);
                date = value;
            }
        }

        public string ContactInfo { get; set; }

        public string Reason
        {
            get => reason;
            set
            {
                // Reason and policy identifier are checked together because at PAdES_B_B or higher
                // only one of them may be set.
                VerifySignaturePolicyIdentifierAndReason(signaturePolicyIdentifier, value, signatureLevel);
                reason = value;
            }
        }

        public string Location { get; set; }

        public PdfUserAccessPermissions? AuthorPermission
        {
            // The permission is stored as the DocMDP integer and converted on both read and write.
            get => PdfSignatureLockedFieldCollection.ConvertBackPermission(DocMDPPermission);
            set => DocMDPPermission = PdfSignatureLockedFieldCollection.ConvertPermission(value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CmsSigner CmsSigner => cmsSigner ??= CreateCmsSigner();

        /// <summary>
        /// Creates the signature dictionary before signing; its contents length is taken from the
        /// size estimate so that the computed signature can be written into that reserved space
        /// later.
        /// </summary>
        private PdfSignature InitializeSignature(PdfSignatureField field)
        {
            var signature = PdfSignature.Create();
            signature.Format = SignatureFormat;
            signature.ContentsLength = EstimatedSignatureContentsLength;

            var docMDPPermission = DocMDPPermission;
            var lockedFields = field.LockedFields;
            // A reference array is added only when there is a DocMDP permission or locked fields;
            // the DocMDP entry goes before the FieldMDP entry.
            if (docMDPPermission != null || lockedFields != null)
            {
                var references = PdfArray.Create(1);
                if (docMDPPermission != null)
                    references.Add(PdfSignatureLock.CreateDocMPD(docMDPPermission).Dictionary);

                if (lockedFields != null)
                {
                    var document = field.Document;
                    references.Add(PdfSignatureLock.CreateFieldMDP(lockedFields, document).Dictionary);
                    // Also locks the listed fields in the document's form, not only in the
                    // signature dictionary.
                    lockedFields.Lock(document.Form.Fields);
                }

                signature.Reference = references;
            }

            signature.Name = Name;
            signature.Date = Date;
            signature.ContactInfo = ContactInfo;
            signature.Reason = Reason;
            signature.Location = Location;
            signature.SetProp_Build(ApplicationName, ApplicationVersion);
            return signature;
        }

        /// <summary>
        /// Picks the PDF version and developer extension that the signature's options need, trying
        /// the most demanding rules first.
        /// </summary>
        private PdfVersion GetPdfVersion(PdfSignatureField field, out PdfName developerExtensionsKey, out int extensionLevel)
        {
            // A signer without an Id (a derived signer) asks only for PDF 1.3.
            if (Id == null)
            {
                developerExtensionsKey = null;
                extensionLevel = 0;
                return PdfVersion.PDF_1_3;
            }

            string keyType = Id.KeyType;
            // Any PAdES level, or the key type compared here, needs 1.7 with extension level 8.
            if (signatureLevel >= PdfSignatureLevel.PAdES_B_B || keyType == "1.2.840.10045.2.1")
            {
                developerExtensionsKey = PdfDeveloperExtensions.ADBEName;
                extensionLevel = 8;
                return PdfVersion.PDF_1_7;
            }

            // Locked fields that carry a permission need extension level 3.
            if (field.LockedFields?.Permission.HasValue ?? false)
            {
                developerExtensionsKey = PdfDeveloperExtensions.ADBEName;
                extensionLevel = 3;
                return PdfVersion.PDF_1_7;
            }

            developerExtensionsKey = null;
            extensionLevel = 0;

            switch (hashAlgorithm)
            {
                case PdfHashAlgorithm.RIPEMD160:
                case PdfHashAlgorithm.SHA384:
                case PdfHashAlgorithm.SHA512:
                    return PdfVersion.PDF_1_7;
                case PdfHashAlgorithm.SHA256:
                    return PdfVersion.PDF_1_6;
                // SHA1 and any other algorithm not listed land here. For an RSA key the version
                // depends on key size: a 2048-bit key gives 1.5, and a 1024-bit key gives 1.3
                // unless a DocMDP permission or locked fields raise it to 1.5. Keys above 4096
                // bits and non-RSA keys get 1.6.
                default:
                    if (keyType == "1.2.840.113549.1.1.1")
                    {
                        int publicKeySize = Id.Certificate.PublicKeySize;
                        if (publicKeySize <= 1024)
                        {
                            if (DocMDPPermission != null || field.LockedFields != null)
                                return PdfVersion.PDF_1_5;
                            return PdfVersion.PDF_1_3;
                        }

                        if (publicKeySize <= 4096)
                            return PdfVersion.PDF_1_5;
                    }
                    return PdfVersion.PDF_1_6;
            }
        }

        /// <summary>
        /// Example: a CMS estimate of 3000 bytes and a timestamp estimate of 4000 give 3000 + 25 +
        /// 4000 + 128 = 7153 bytes reserved; the 25 bytes are added only when a timestamper is set.
        /// </summary>
        public virtual int EstimatedSignatureContentsLength
        {
            get
            {
                // Throws NotImplementedException for a signer with no Id.
                VerifyIdNotNull();

                int length = CmsSigner.EstimatedSignedCmsLength;
                if (timestamper != null)
                    length += 25 + timestamper.EstimatedTimestampTokenLength;

                return length + ESTIMATED_EXTRA_PADDING;
            }
        }

        /// <summary>
        /// Signs the stream with the cached CMS signer. The result is then replaced by a
        /// zero-filled placeholder for delay signing, or a timestamp token is added to it.
        /// </summary>
        public virtual byte[] ComputeSignature(Stream pdfFileStream)
        {
            VerifyIdNotNull();

            // For PKCS7_SHA1, the SHA1 hash of the stream is signed instead of the stream itself,
            // and the generator's last argument is false.
            bool isSha1Format = signatureFormat == PdfSignatureFormat.PKCS7_SHA1;
            if (isSha1Format)
            {
                byte[] hash = HashAlgorithmOids.ComputeHash("SHA1", pdfFileStream);
                pdfFileStream = new MemoryStream(hash, 0, hash.Length, false, true);
            }

            byte[] signature = PdfCryptoService.Default.GenerateCmsSignedData(CmsSigner, pdfFileStream, !isSha1Format);

            if (Id.IsDelaySign)
            {
                // Delay signing discards the generated signature and returns a zero-filled array
                // of the estimated contents length.
                signature = new byte[EstimatedSignatureContentsLength];
            }
            else if (timestamper != null)
            {
                // Single throws unless the CMS holds exactly one signer info; that signer's
                // signature value is the data sent for timestamping.
                byte[] signatureValue = PdfCryptoService.Default.DecodeCmsSignedData(signature, false).SignerInfos.Single().Signature;
                using (var signatureValueStream = new MemoryStream(signatureValue, 0, signatureValue.Length, false, true))
                {
                    byte[] timestampToken = timestamper.GetTimestampToken(signatureValueStream);
                    // A null or empty token leaves the signature without the timestamp attribute.
                    if (timestampToken != null && timestampToken.Length != 0)
                        signature = PdfCryptoService.Default.AddFirstCmsSignerInfoUnsignedAttributes(signature, new[] { new CryptoAttributeObject("1.2.840.113549.1.9.16.2.14", new[] { timestampToken }) });
                }
            }

            return signature;
        }

        /// <summary>
        /// Builds the CMS signer from the current options and computes its size estimate, which
        /// counts the extra certificates' raw lengths.
        /// </summary>
        private CmsSigner CreateCmsSigner()
        {
            var signer = new CmsSigner
            {
                DigitalId = Id,
                HashAlgorithm = hashAlgorithm.ToString(),
                RSASignaturePadding = rsaSignaturePadding
            };

            int extraCertificatesLength = 0;
            if (validationInfo != null)
            {
                if (validationInfo.Certificates.Count > 0)
                {
                    foreach (PdfCertificate certificate in validationInfo.Certificates)
                    {
                        // Each extra certificate joins the signer's certificate list, and its byte
                        // length is added to the estimate.
                        signer.DigitalIds.Add(certificate);
                        extraCertificatesLength += certificate.Data.RawData.Length;
                    }
                }

                // CRLs and OCSP responses are embedded as the Adobe revocation archival signed
                // attribute; VerifyValidationInfo refuses them at PAdES_B_B or higher.
                if (validationInfo.CertificateRevocationLists.Count > 0 || validationInfo.OnlineCertificateStatusProtocolResponses.Count > 0)
                    signer.SignedAttributes.Add(new CryptoAttributeObject("1.2.840.113583.1.1.8", CreateAdobeRevocationInfoArchival(validationInfo), PdfCryptoService.Default));
            }

            // CAdES adds a signed attribute holding an ESS signing certificate v2 of the signer
            // certificate, hashed with SHA256 whatever HashAlgorithm is.
            if (signatureFormat == PdfSignatureFormat.CAdES)
                signer.SignedAttributes.Add(new CryptoAttributeObject("1.2.840.113549.1.9.16.2.47", new[] { Id.Certificate.GenerateEssSigningCertificateV2(PdfHashAlgorithm.SHA256, true) }));

            if (signaturePolicyIdentifier != null)
                signer.SignedAttributes.Add(new CryptoAttributeObject("1.2.840.113549.1.9.16.2.15", signaturePolicyIdentifier.signaturePolicyId, PdfCryptoService.Default));

            var signerCertificate = Id.Certificate;
            // The estimate uses the signer certificate's sizes and the signature value length
            // expected for its key size; the first argument is false only for PKCS7_SHA1.
            signer.EstimatedSignedCmsLength = signer.CalculateEstimatedSignedCmsLength(
                signatureFormat != PdfSignatureFormat.PKCS7_SHA1,
                signerCertificate.Data.RawData.Length,
                extraCertificatesLength,
                signerCertificate.Data.Issuer.Length,
                signerCertificate.Data.SerialNumber.Length / 2,
                signerCertificate.Data.GetCmsSignatureValueLength(signerCertificate.PublicKeySize));

            return signer;
        }

        /// <summary>
        /// Copies the raw bytes of each CRL and OCSP response into the archival structure.
        /// </summary>
        private static RevocationInfoArchival CreateAdobeRevocationInfoArchival(PdfSignatureValidationInfo validationInfo)
        {
            var archival = new RevocationInfoArchival();

            if (validationInfo.CertificateRevocationLists.Count > 0)
                foreach (PdfCertificateRevocationList crl in validationInfo.CertificateRevocationLists)
                    archival.CertificateRevocationLists.Add(crl.RawDataUnsafe);

            if (validationInfo.OnlineCertificateStatusProtocolResponses.Count > 0)
                foreach (PdfOnlineCertificateStatusProtocolResponse ocspResponse in validationInfo.OnlineCertificateStatusProtocolResponses)
                    archival.OnlineCertificateStatusProtocolResponses.Add(ocspResponse.RawDataUnsafe);

            return archival;
        }

        private void VerifyIdNotNull()
        {
            if (Id == null)
                throw new NotImplementedException(Messages.DerivedClassMustOverride(typeof(PdfSigner), new[] { "'EstimatedSignatureContentsLength' property", "'ComputeSignature' method" }));
        }

        /// <summary>
        /// At level None three formats are allowed; at any higher level only CAdES is.
        /// </summary>
        private static void VerifySignatureFormat(PdfSignatureFormat signatureFormat, PdfSignatureLevel signatureLevel)
        {
            if (signatureLevel == PdfSignatureLevel.None)
            {
                if (signatureFormat != PdfSignatureFormat.PKCS7 && signatureFormat != PdfSignatureFormat.PKCS7_SHA1 && signatureFormat != PdfSignatureFormat.CAdES)
                    throw new InvalidOperationException("PdfSigner.SignatureFormat must be either PdfSignatureFormat.PKCS7, PdfSignatureFormat.PKCS7_SHA1 or PdfSignatureFormat.CAdES.");
            }
            else if (signatureFormat != PdfSignatureFormat.CAdES)
            {
                throw new InvalidOperationException("PdfSigner.SignatureFormat must be PdfSignatureFormat.CAdES because PdfSigner.SignatureLevel is PdfSignatureLevel.PAdES_B_B or higher. See item l) on page https://www.etsi.org/deliver/etsi_en/319100_319199/31914201/01.01.01_60/en_31914201v010101p.pdf#page=21.");
            }
        }

        private static void VerifyTimestamper(PdfTimestamper timestamper, PdfSignatureLevel signatureLevel)
        {
            if (signatureLevel >= PdfSignatureLevel.PAdES_B_T && timestamper == null)
                throw new InvalidOperationException("PdfSigner.Timestamper cannot be null because PdfSigner.SignatureLevel is PdfSignatureLevel.PAdES_B_T or higher. See item n) on page https://www.etsi.org/deliver/etsi_en/319100_319199/31914201/01.01.01_60/en_31914201v010101p.pdf#page=21.");
        }

        private static void VerifyValidationInfo(PdfSignatureValidationInfo validationInfo, PdfSignatureLevel signatureLevel)
        {
            // Extra certificates are still allowed at PAdES levels; only CRLs and OCSP responses
            // are refused.
            if (signatureLevel >= PdfSignatureLevel.PAdES_B_B && validationInfo != null &&
                (validationInfo.CertificateRevocationLists.Count > 0 || validationInfo.OnlineCertificateStatusProtocolResponses.Count > 0))
                throw new InvalidOperationException("PdfSigner.ValidationInfo cannot contain any CRL or OCSP response because PdfSigner.SignatureLevel is PdfSignatureLevel.PAdES_B_B or higher. CRLs and OCSP responses are added to the signature as a value of 'adbe-revocationInfoArchival' signed attribute. See part 'not listed in table 1 shall not be present' on page https://www.etsi.org/deliver/etsi_en/319100_319199/31914201/01.01.01_60/en_31914201v010101p.pdf#page=18.");
        }

        private static void VerifySignaturePolicyIdentifierAndReason(PdfSignaturePolicyIdentifier signaturePolicyIdentifier, string reason, PdfSignatureLevel signatureLevel)
        {
            if (signatureLevel >= PdfSignatureLevel.PAdES_B_B && signaturePolicyIdentifier != null && reason != null)
                throw new InvalidOperationException("PdfSigner.SignaturePolicyIdentifier and PdfSigner.Reason cannot both be specified because PdfSigner.SignatureLevel is PdfSignatureLevel.PAdES_B_B or higher. See item m) on page https://www.etsi.org/deliver/etsi_en/319100_319199/31914201/01.01.01_60/en_31914201v010101p.pdf#page=21.");
        }

        private static void VerifyDate(DateTimeOffset? date, PdfSignatureLevel signatureLevel)
        {
            if (signatureLevel >= PdfSignatureLevel.PAdES_B_B && !date.HasValue)
                throw new InvalidOperationException("PdfSigner.Date cannot be null because PdfSigner.SignatureLevel is PdfSignatureLevel.PAdES_B_B or higher. See item g) on page https://www.etsi.org/deliver/etsi_en/319100_319199/31914201/01.01.01_60/en_31914201v010101p.pdf#page=21.");
        }

        /// <summary>
        /// The checks run in a fixed order, so the first failing option decides which exception is
        /// thrown.
        /// </summary>
        private void VerifySignatureLevel(PdfSignatureLevel value)
        {
            VerifySignatureFormat(signatureFormat, value);
            VerifyDate(date, value);
            VerifySignaturePolicyIdentifierAndReason(signaturePolicyIdentifier, reason, value);
            VerifyValidationInfo(validationInfo, value);
            VerifyTimestamper(timestamper, value);
        }

        /// <summary>
        /// These explicit members forward to the class members, so through the interface a derived
        /// class's overrides of ComputeSignature and EstimatedSignatureContentsLength (read by
        /// InitializeSignature) are the ones used.
        /// </summary>
        PdfSignature IPdfSigner.InitializeSignature(PdfSignatureField field) => InitializeSignature(field);

        PdfVersion IPdfSigner.GetPdfVersion(PdfSignatureField field, out PdfName developerExtensionsKey, out int extensionLevel) =>
            GetPdfVersion(field, out developerExtensionsKey, out extensionLevel);

        byte[] IPdfSigner.ComputeSignature(Stream pdfFileStream) => ComputeSignature(pdfFileStream);
    }
}
