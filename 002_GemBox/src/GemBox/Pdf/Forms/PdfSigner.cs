using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

// ReSharper disable once CheckNamespace
namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents the PDF signer.
    /// </summary>
    /// <seealso cref="PdfDigitalId"/>
    /// <seealso cref="PdfSignatureValidationInfo"/>
    /// <seealso cref="PdfSignaturePolicyIdentifier"/>
    public class PdfSigner : SignatureHandler
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfSignatureFormat signatureFormat = PdfSignatureFormat.PKCS7;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfSignatureLevel signatureLevel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfHashAlgorithm hashAlgorithm = PdfHashAlgorithm.SHA256;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfRSASignaturePadding? rsaSignaturePadding;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfTimestamper? timestamper;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfSignatureValidationInfo? validationInfo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfSignaturePolicyIdentifier? signaturePolicyIdentifier;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string? name;

        /// <summary>
        /// Starts as empty string rather than null, so the getter returns the empty string instead
        /// of falling back to the certificate subject until the caller sets null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string? distinguishedName = string.Empty;

        /// <summary>
        /// Captures the local time at construction, not at signing; UpdateDate decides whether it
        /// is refreshed while signing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTimeOffset? date = DateTime.Now;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool updateDate = true;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string? contactInfo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string? reason;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string? location;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string? applicationName = ComponentInfo.Title;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string? applicationVersion = ComponentInfo.Version!;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfInteger? authorPermissionFlags;

        /// <summary>
        /// Cached CMS request; every setter that changes what goes into it resets this to null so
        /// it is rebuilt on next use.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SignerInfo2? lazyCmsRequest;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfDigitalId id;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSigner"/> class without a digital id.
        /// </summary>
        protected PdfSigner()
        {
            // A signer without a digital id has no date and no build properties by default.
            this.date = null;
            this.ApplicationName = null!;
            this.ApplicationVersion = null!;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSigner"/> class using the specified digital id.
        /// </summary>
        /// <param name="digitalIdFileName">The digital id file name.</param>
        /// <param name="digitalIdPassword">The digital id password.</param>
        /// <exception cref="ArgumentNullException">
        /// Parameter <paramref name="digitalIdFileName"/> is null.
        /// <br/>OR<br/>
        /// Parameter <paramref name="digitalIdPassword"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Certificate has already expired and therefore chain can not be built.
        /// </exception>
        /// <exception cref="InvalidPdfCertificateException">
        /// File could not be decoded.
        /// <br/>OR<br/>
        /// File contains a certificate with an unsupported version, extensions, signature or public key.
        /// </exception>
        /// <exception cref="System.ComponentModel.Win32Exception">
        /// Build process stopped. For details on what happened use <see cref="GemBox.Pdf.Trace"/> logging and inspect <see cref="TraceLogEntry.Details"/>.
        /// </exception>
        public PdfSigner(string digitalIdFileName, string digitalIdPassword)
            : this(new PdfDigitalId(digitalIdFileName, digitalIdPassword))
        {
        }

        internal PdfSigner(byte[] digitalIdBytes, string digitalIdPassword)
            : this(new PdfDigitalId(digitalIdBytes, digitalIdPassword)) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSigner"/> class using the specified digital id.
        /// </summary>
        /// <param name="digitalIdSource">The digital id source.</param>
        /// <exception cref="ArgumentNullException">
        /// Parameter <paramref name="digitalIdSource"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Parameter <paramref name="digitalIdSource"/> can not be converted to <see cref="Stream"/>.
        /// <br/>OR<br/>
        /// Parameter <paramref name="digitalIdSource"/> <see cref="Type"/> conversion failed. For details on what happened use <see cref="GemBox.Pdf.Trace"/> logging and inspect <see cref="TraceLogEntry.Details"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Certificate has already expired and therefore chain can not be built.
        /// </exception>
        /// <exception cref="InvalidPdfCertificateException">
        /// Stream could not be decoded.
        /// <br/>OR<br/>
        /// Stream contains a certificate with an unsupported version, extensions, signature or public key.
        /// </exception>
        /// <exception cref="System.ComponentModel.Win32Exception">
        /// Build process stopped. For details on what happened use <see cref="GemBox.Pdf.Trace"/> logging and inspect <see cref="TraceLogEntry.Details"/>.
        /// </exception>
        public PdfSigner(object digitalIdSource)
            : this(new PdfDigitalId(digitalIdSource)) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSigner"/> class using the specified digital <paramref name="id"/>.
        /// </summary>
        /// <param name="id">The digital id.</param>
        /// <exception cref="ArgumentNullException">
        /// Parameter <paramref name="id"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Parameter <paramref name="id"/> does not contain a certificate (i.e. the <see cref="PdfDigitalId.Certificate"/> property is null).
        /// </exception>
        public PdfSigner(PdfDigitalId id)
        {
            // Both checks run before the field is assigned, so a constructed signer with an id
            // always has a certificate.
            Guard.ThrowIfNull(id, ResourceStrings.ResolveString(1898322925));

            if (id.Certificate == null)
                throw new ArgumentException(ResourceStrings.ResolveString(1898145613));

            this.id = id;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public PdfDigitalId Id => this.id;

        /// <summary>
        /// Gets or sets the signature format.
        /// <para>Default value is <see cref="PdfSignatureFormat.PKCS7"/>.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Property is being set to a value that is not supported with the current <see cref="SignatureLevel"/> value.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Property is being set to an RSA signature format value while property <see cref="Id"/> does not contain a certificate with RSA signature algorithm.
        /// </exception>
        public PdfSignatureFormat SignatureFormat
        {
            get => this.signatureFormat;
            set
            {
                if (this.signatureFormat != value)
                {
                    // The format must suit the current level; a level other than None permits only
                    // CAdES.
                    CheckValidSignatureFormat(value, this.signatureLevel);

                    // RSA formats need an id whose Fingerprint equals the same resolved string
                    // that the RSA padding setter and key size branch compare against.
                    if (SignatureFormats.IsRSASignatureFormat(value) && this.Id != null && this.Id.Fingerprint != ResourceStrings.ResolveString(1898331329))
                        throw new ArgumentException(ResourceStrings.ResolveString(1898145685));

                    this.signatureFormat = value;
                    // Format changes the CMS structure and estimated length, so the cached request
                    // is dropped.
                    this.lazyCmsRequest = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the signature level.
        /// <para>Default value is <see cref="PdfSignatureLevel.None"/>.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Property is being set to other then <see cref="PdfSignatureLevel.None"/> value while property <see cref="SignatureFormat"/> is not <see cref="PdfSignatureFormat.CAdES"/> value.
        /// <br/>OR<br/>
        /// Property is being set to <see cref="PdfSignatureLevel.BaselineT"/> value or greater value while <see cref="Date"/> is null, while <see cref="SignaturePolicyIdentifier"/> and <see cref="Reason"/> are both not null, or while <see cref="ValidationInfo"/> contains CRLs or OCSPs.
        /// <br/>OR<br/>
        /// Property is being set to <see cref="PdfSignatureLevel.BaselineLT"/> value or greater value while <see cref="Timestamper"/> is null.
        /// </exception>
        public PdfSignatureLevel SignatureLevel
        {
            get => this.signatureLevel;
            set
            {
                // Setting the same level skips validation, so an existing level is never
                // rechecked.
                if (this.signatureLevel != value)
                {
                    // Every dependent property is checked against the new level before it is
                    // stored; a failed check leaves the old level in place.
                    this.CheckValidPropertyValues(value);

                    this.signatureLevel = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the hash algorithm.
        /// <para>Default value is <see cref="PdfHashAlgorithm.SHA256"/>.</para>
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Property is being set to <see cref="PdfHashAlgorithm.MD5"/> or <see cref="PdfHashAlgorithm.None"/> value, or property <see cref="Id"/> contains a certificate whose algorithm supports only <see cref="PdfHashAlgorithm.SHA1"/> and property is being set to other value.
        /// </exception>
        public PdfHashAlgorithm HashAlgorithm
        {
            get => this.hashAlgorithm;
            set
            {
                if (this.hashAlgorithm != value)
                {
                    // MD5 and None are rejected for every id.
                    if (value == PdfHashAlgorithm.MD5 || value == PdfHashAlgorithm.None)
                        throw new ArgumentException(ResourceStrings.ResolveString(1898145761));

                    // If the id Fingerprint matches this resolved string, only SHA1 is accepted.
                    if (value != PdfHashAlgorithm.SHA1
                        && this.Id?.Fingerprint == ResourceStrings.ResolveString(1898331422))
                        throw new ArgumentException(ResourceStrings.ResolveString(1898144837));

                    this.hashAlgorithm = value;
                    this.lazyCmsRequest = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the RSA signature padding.
        /// <para>Default value is <see langword="null"/>.</para>
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Property is being set to other then <see langword="null"/> value while property <see cref="Id"/> does not contain a certificate with RSA signature algorithm.
        /// <br/>OR<br/>
        /// Property is being set to other then <see cref="PdfRSASignaturePadding.Pkcs1"/> value while property <see cref="SignatureFormat"/> is an RSA signature format value.
        /// </exception>
        public PdfRSASignaturePadding? RSASignaturePadding
        {
            get => this.rsaSignaturePadding;
            set
            {
                // Null clears the padding without checks; only non-null values are constrained.
                if (this.rsaSignaturePadding != value)
                {
                    if (value != null)
                    {
                        if (this.Id != null && this.Id.Fingerprint != ResourceStrings.ResolveString(1898331329))
                            throw new ArgumentException(ResourceStrings.ResolveString(1898144945));

                        // With an RSA signature format only Pkcs1 is accepted.
                        if (SignatureFormats.IsRSASignatureFormat(this.signatureFormat) && value != PdfRSASignaturePadding.Pkcs1)
                            throw new ArgumentException(ResourceStrings.ResolveString(1898145036));
                    }

                    this.rsaSignaturePadding = value;
                    this.lazyCmsRequest = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the timestamper.
        /// <para>Default value is <see langword="null"/>.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Property is being set to <see langword="null"/> value while property <see cref="SignatureLevel"/> is <see cref="PdfSignatureLevel.BaselineLT"/> value or greater value.
        /// </exception>
        public PdfTimestamper? Timestamper
        {
            get => this.timestamper;
            set
            {
                if (this.timestamper != value)
                {
                    // At BaselineLT or higher the timestamper cannot be cleared.
                    CheckValidTimestamper(value, this.signatureLevel);

                    this.timestamper = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the validation info.
        /// <para>Default value is <see langword="null"/>.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Property is being set to other then <see langword="null"/> value while property <see cref="SignatureLevel"/> is <see cref="PdfSignatureLevel.BaselineT"/> value or greater value and <see cref="PdfSignatureValidationInfo.CertificateRevocationLists"/> or <see cref="PdfSignatureValidationInfo.OnlineCertificateStatusProtocolResponses"/> properties are not empty.
        /// </exception>
        public PdfSignatureValidationInfo? ValidationInfo
        {
            get => this.validationInfo;
            set
            {
                if (this.validationInfo != value)
                {
                    // At BaselineT or higher only validation info without CRLs or OCSP responses
                    // is accepted; certificates alone are allowed.
                    CheckValidValidationInfo(value, this.signatureLevel);

                    this.validationInfo = value;
                    this.lazyCmsRequest = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the policy identifier.
        /// <para>Default value is <see langword="null"/>.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Property is being set to other then <see langword="null"/> value while property <see cref="SignatureLevel"/> is <see cref="PdfSignatureLevel.BaselineT"/> value or greater value and property <see cref="Reason"/> is set to other then <see langword="null"/> value.
        /// </exception>
        public PdfSignaturePolicyIdentifier? SignaturePolicyIdentifier
        {
            get => this.signaturePolicyIdentifier;
            set
            {
                if (this.signaturePolicyIdentifier != value)
                {
                    // Policy identifier and Reason are mutually exclusive from BaselineT up; the
                    // Reason setter runs the same check.
                    CheckValidPolicyIdentifier(value, this.reason, this.signatureLevel);

                    this.signaturePolicyIdentifier = value;
                    this.lazyCmsRequest = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the commonName part of the signer's distinguish name. Null value is same as property <see cref="PdfDigitalId.Certificate"/> commonName value or null if property <see cref="Id"/> is null.
        /// <para>Default value is <see langword="null"/>.</para>
        /// </summary>
        /// <seealso cref="DistinguishedName"/>
        public string? Name
        {
            // The null-forgiving operator assumes a present Id always has a certificate, which the
            // public constructor enforces.
            get => this.name ?? this.Id?.Certificate!.SubjectCommonName;
            set => this.name = value;
        }

        /// <summary>
        /// Gets or sets the signer's distinguish name. Null value is same as property <see cref="PdfDigitalId.Certificate"/> subject value or null if property <see cref="Id"/> does not contain a certificate.
        /// <para>Default value is empty string.</para>
        /// </summary>
        /// <seealso cref="Name"/>
        public string? DistinguishedName
        {
            get => this.distinguishedName ?? this.Id?.Certificate?.Subject;
            set => this.distinguishedName = value;
        }

        /// <summary>
        /// Gets or sets a time at which document was signed.
        /// <para>Default value is the time at which this instance was created.</para>
        /// <para>
        /// If set to null value, while <see cref="SignatureLevel"/> is property set to <see cref="PdfSignatureLevel.None"/> value, signature will not contain the date and user won't be able to tell when the document was signed.
        /// </para>
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Property is being set to <see langword="null"/> value while property <see cref="SignatureLevel"/> is not <see cref="PdfSignatureLevel.None"/> value.
        /// </exception>
        public DateTimeOffset? Date
        {
            get => this.date;
            set
            {
                // Checked on every set, even when the value is unchanged.
                CheckValidDate(value, this.signatureLevel);

                this.date = value;
            }
        }

        /// <summary>
        /// Gets or sets whether signature signing date is updated to <see cref="DateTime.Now"/> or date specified in <see cref="Date"/> property while signing. If signature date is updated it will be changed in PDF document during signing.
        /// <para>Default value is <see langword="true"/>.</para>
        /// </summary>
        public bool UpdateDate
        {
            get => this.updateDate;
            set => this.updateDate = value;
        }

        /// <summary>
        /// Gets or sets the contact info.
        /// <para>Default value is <see langword="null"/>.</para>
        /// </summary>
        public string? ContactInfo
        {
            get => this.contactInfo;
            set => this.contactInfo = value;
        }

        /// <summary>
        /// Gets or sets the reason.
        /// <para>Default value is <see langword="null"/>.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Property is being set to other then <see langword="null"/> value while <see cref="SignaturePolicyIdentifier"/> is not null and property <see cref="SignatureLevel"/> is <see cref="PdfSignatureLevel.BaselineT"/> value or greater value.
        /// </exception>
        public string? Reason
        {
            get => this.reason;
            set
            {
                CheckValidPolicyIdentifier(this.signaturePolicyIdentifier, value, this.signatureLevel);

                this.reason = value;
            }
        }

        /// <summary>
        /// Gets or sets the location.
        /// <para>Default value is <see langword="null"/>.</para>
        /// </summary>
        public string? Location
        {
            get => this.location;
            set => this.location = value;
        }

        /// <summary>
        /// Gets or sets the application name.
        /// <para>Default value is <see cref="ComponentInfo.Title"/>.</para>
        /// </summary>
        public string? ApplicationName
        {
            get => this.applicationName;
            set => this.applicationName = value;
        }

        /// <summary>
        /// Gets or sets the application version.
        /// <para>Default value is <see cref="ComponentInfo.Version"/>.</para>
        /// </summary>
        public string? ApplicationVersion
        {
            get => this.applicationVersion;
            set => this.applicationVersion = value;
        }

        /// <summary>
        /// Gets or sets user access permission to PDF document.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Invalid value is being passed.
        /// </exception>
        public PdfUserAccessPermissions? AuthorPermission
        {
            get => PdfSignatureLockedFieldCollection.FromPermissionInteger(this.authorPermissionFlags);
            // Stored as a PDF integer; the conversion throws ArgumentException for invalid values.
            set => this.authorPermissionFlags = PdfSignatureLockedFieldCollection.ToPermissionInteger(value);
        }

        /// <summary>
        /// Built lazily so several property changes cost one rebuild.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SignerInfo2 CmsRequest => this.lazyCmsRequest ?? (this.lazyCmsRequest = this.CreateCmsRequest());

        private PdfSignature CreateSignature(PdfSignatureField field)
        {
            var result = PdfSignature.CreateEmpty();
            result.SetSubFilter(this.SignatureFormat);
            // Reserves space for the signature bytes before they exist; the value comes from the
            // estimate, not the real signature.
            result.ContentsLength = this.EstimatedSignatureContentsLength;

            // RSA formats carry the certificate chain in the signature dictionary instead of
            // inside a CMS container.
            if (SignatureFormats.IsRSASignatureFormat(this.signatureFormat))
                result.SetCertificateData(PdfSignatureValue.CreateCertificateValue(this.Id?.Certificate, this.validationInfo?.Certificates));

            var lockedPermissions = this.authorPermissionFlags;
            var lockedFields = field.LockedFields;
            if (lockedPermissions != null || lockedFields != null)
            {
                // Holds at most a document lock and a field lock.
                var collection = PdfArray.Create(1);

                if (lockedPermissions != null)
                    collection.Add(PdfSignatureLock.CreateDocumentLock(lockedPermissions).GetDictionary());

                if (lockedFields != null)
                {
                    var document = field.Document!;
                    collection.Add(PdfSignatureLock.CreateFieldLock(lockedFields, document).GetDictionary());

                    // Locked fields are marked read-only in the form as the signature is created,
                    // not when it is computed.
                    lockedFields.ApplyReadOnly(document.Form.Fields);
                }

                result.SetSignatureReferences(collection);
            }

            result.Name = this.Name;
            result.Date = this.Date;
            result.ContactInfo = this.ContactInfo;
            result.Reason = this.Reason;
            result.Location = this.Location;
            result.SetBuildProperties(this.ApplicationName, this.ApplicationVersion);

            return result;
        }

        /// <summary>
        /// Picks the minimum PDF version and optional extension level that the chosen signature
        /// features require; the first matching rule wins.
        /// </summary>
        private PdfVersion GetCatalogVersion(PdfSignatureField field, out PdfName? additionalExtensionLevel, out int additionalExtensionNumber)
        {
            if (this.Id == null)
            {
                additionalExtensionLevel = null;
                additionalExtensionNumber = 0;
                return PdfVersion.PDF_1_3;
            }

            var certificateAlgorithm = this.Id.Fingerprint;

            // BaselineT or higher, or this certificate algorithm, needs 1.7 with extension level
            // 8.
            if (this.signatureLevel >= PdfSignatureLevel.BaselineT || certificateAlgorithm == ResourceStrings.ResolveString(1898331448))
            {
                additionalExtensionLevel = PdfVersionObject.typeName;
                additionalExtensionNumber = 8;
                return PdfVersion.PDF_1_7;
            }

            var lockedFields = field.LockedFields;
            // Field locks with a permission need 1.7 with extension level 3.
            if (lockedFields != null && lockedFields.Permission != null)
            {
                additionalExtensionLevel = PdfVersionObject.typeName;
                additionalExtensionNumber = 3;
                return PdfVersion.PDF_1_7;
            }

            additionalExtensionLevel = null;
            additionalExtensionNumber = 0;

            // Stronger hashes fix the version directly; SHA1 falls through to the key checks
            // below.
            switch (this.hashAlgorithm)
            {
                case PdfHashAlgorithm.RIPEMD160:
                case PdfHashAlgorithm.SHA384:
                case PdfHashAlgorithm.SHA512:
                    return PdfVersion.PDF_1_7;

                case PdfHashAlgorithm.SHA256:
                    return PdfVersion.PDF_1_6;
            }

            if (certificateAlgorithm == ResourceStrings.ResolveString(1898331329))
            {
                var keySize = this.Id.Certificate!.ComputeHashCode();
                // For this algorithm, the value from ComputeHashCode is compared as a key size: up
                // to 1024 gives 1.3, or 1.5 with any lock; up to 4096 gives 1.5; larger values
                // give 1.6.
                if (keySize <= 1024)
                {
                    if (this.authorPermissionFlags != null || field.LockedFields != null)
                        return PdfVersion.PDF_1_5;

                    return PdfVersion.PDF_1_3;
                }

                if (keySize <= 4096)
                    return PdfVersion.PDF_1_5;
            }

            return PdfVersion.PDF_1_6;
        }

        /// <summary>
        /// Gets the estimated signature content length.
        /// </summary>
        /// <returns>Estimated signature content length.</returns>
        /// <exception cref="NotImplementedException">
        /// Property <see cref="Id"/> is null.
        /// </exception>
        public virtual int EstimatedSignatureContentsLength
        {
            get
            {
                this.CheckValidSigner();

                if (SignatureFormats.IsRSASignatureFormat(this.signatureFormat))
                    return PdfSignatureValue.GetEncodedLength(this.Id!.Certificate!.ComputeHashCode());

                // The CMS estimate plus 25 bytes and the timestamp token estimate when
                // timestamping, plus 128 bytes of slack; e.g. 3000 + 25 + 4000 + 128 = 7153.
                var result = this.CmsRequest.GetEstimatedLength();

                if (this.timestamper != null)
                    result += 25 + this.timestamper.EstimatedTimestampTokenLength;

                return result + 128;
            }
        }

        /// <summary>
        /// Signs the specified PDF document from a <see cref="Stream"/> and returns resulting signature bytes.
        /// </summary>
        /// <param name="pdfFileStream">
        /// The stream of the document to sign.
        /// </param>
        /// <returns>
        /// The resulting signature's bytes.
        /// </returns>
        /// <exception cref="IOException">
        /// An I/O error occurred while reading the stream.
        /// </exception>
        /// <exception cref="NotImplementedException">
        /// Property <see cref="Id"/> is null.
        /// </exception>
        public virtual byte[] ComputeSignature(Stream pdfFileStream)
        {
            this.CheckValidSigner();

            byte[] signature;
            // For RSA formats the whole document is read into memory, signed, and encoded without
            // a CMS container.
            if (SignatureFormats.IsRSASignatureFormat(this.signatureFormat))
            {
                signature = HashAlgorithmRegistry.CertificateInterop.EncodeSignature(
                    HashAlgorithmRegistry.CertificateInterop.SignData(StreamExtensions3.ToByteArrayFast(pdfFileStream), this.Id!, this.hashAlgorithm.ToString(), this.rsaSignaturePadding),
                    true);

                // A pending id returns a zero-filled placeholder of the estimated length instead
                // of a real signature.
                if (this.Id!.IsSignaturePending2())
                    signature = new byte[this.EstimatedSignatureContentsLength];
            }
            else
            {
                if (SignatureFormats.IsTimestampFormat(this.signatureFormat))
                {
                    // Timestamp formats sign the hash of the stream, wrapped in a read-only
                    // stream, not the raw bytes.
                    var hash = BinaryText.ComputeHash(ResourceStrings.ResolveString(1898328172), pdfFileStream);
                    pdfFileStream = new MemoryStream(hash, 0, hash.Length, false, true);
                }

                // The last argument is false for timestamp formats, matching the estimate in
                // CreateCmsRequest.
                signature = HashAlgorithmRegistry.CertificateInterop.ComputeCmsSignature(this.CmsRequest, pdfFileStream, !SignatureFormats.IsTimestampFormat(this.signatureFormat));

                if (this.Id!.IsSignaturePending2())
                    signature = new byte[this.EstimatedSignatureContentsLength];
                else if (this.timestamper != null)
                {
                    // The timestamp covers the signature value of the single signer; Single throws
                    // if the CMS has no signer or more than one.
                    var tbsRequestBytes = HashAlgorithmRegistry.CertificateInterop.ReadSignedData(signature, false, false).GetSignerInfos().Single<PageReference>().GetSignatureBytes();

                    byte[] timestampToken;
                    using (var stream = new MemoryStream(tbsRequestBytes, 0, tbsRequestBytes.Length, false, true))
                        timestampToken = this.timestamper.GetTimestampToken(stream);

                    // An empty or null token leaves the signature untimestamped, with no error.
                    if (timestampToken != null && timestampToken.Length > 0)
                        signature = HashAlgorithmRegistry.CertificateInterop.AddUnsignedAttributes(signature, new[] { new Recipient(ResourceStrings.ResolveString(1898328872), new[] { timestampToken }) });
                }
            }

            return signature;
        }

        private SignerInfo2 CreateCmsRequest()
        {
            var cmsRequest = new SignerInfo2();

            cmsRequest.SetDigitalId(this.Id!);
            cmsRequest.SetHashAlgorithm(this.hashAlgorithm.ToString());
            cmsRequest.SetRSASignaturePadding(this.rsaSignaturePadding);

            var otherSignatureContentLength = 0;

            var validationInfo = this.validationInfo;
            if (validationInfo != null)
            {
                if (validationInfo.Certificates.Count > 0)
                {
                    foreach (var certificate in validationInfo.Certificates)
                    {
                        cmsRequest.GetCertificates().Add(certificate);
                        // Extra certificate sizes feed the length estimate below.
                        otherSignatureContentLength += certificate.GetHandle().GetEncoded().Length;
                    }
                }

                if (validationInfo.CertificateRevocationLists.Count > 0 || validationInfo.OnlineCertificateStatusProtocolResponses.Count > 0)
                {
                    cmsRequest.GetSignedAttributes().Add(new Recipient(
                        ResourceStrings.ResolveString(1898328653),
                        RevocationInformation(validationInfo),
                        HashAlgorithmRegistry.CertificateInterop));
                }
            }

            // CAdES adds a signed attribute with the SHA256 digest of the signing certificate.
            if (this.signatureFormat == PdfSignatureFormat.CAdES)
            {
                cmsRequest.GetSignedAttributes().Add(new Recipient(
                    ResourceStrings.ResolveString(1898328788),
                    new[] { this.Id!.Certificate!.ComputeDigest(PdfHashAlgorithm.SHA256, true) }));
            }

            if (this.signaturePolicyIdentifier != null)
            {
                cmsRequest.GetSignedAttributes().Add(new Recipient(
                    ResourceStrings.ResolveString(1898328856),
                    this.signaturePolicyIdentifier.PolicyData,
                    HashAlgorithmRegistry.CertificateInterop));
            }

            var idCertificate = this.Id!.Certificate!;
            // The serial length is halved to turn a hex string length into bytes, e.g. 32 hex
            // characters give 16.
            cmsRequest.SetEstimatedLength(cmsRequest.EstimateLength(
                !SignatureFormats.IsTimestampFormat(this.signatureFormat),
                idCertificate.GetHandle().GetEncoded().Length,
                otherSignatureContentLength,
                idCertificate.GetHandle().GetPublicKey().GetBitLength(),
                idCertificate.GetHandle().GetSerialNumber().Length / 2,
                idCertificate.GetHandle().GetSignatureSize(idCertificate.ComputeHashCode())));

            return cmsRequest;
        }

        private static RawDataCollections RevocationInformation(PdfSignatureValidationInfo validationInfo)
        {
            var structure = new RawDataCollections();

            if (validationInfo.CertificateRevocationLists.Count > 0)
            {
                foreach (var crl in validationInfo.CertificateRevocationLists)
                    structure.GetPrimaryBlobs().Add(crl.GetRawBytes());
            }

            if (validationInfo.OnlineCertificateStatusProtocolResponses.Count > 0)
            {
                foreach (var ocsp in validationInfo.OnlineCertificateStatusProtocolResponses)
                    structure.GetSecondaryBlobs().Add(ocsp.GetRawBytes());
            }

            return structure;
        }

        private void CheckValidSigner()
        {
            if (this.Id == null)
                throw new NotImplementedException(FormatHelpers.FormatTypeMembers(typeof(PdfSigner), new[] { ResourceStrings.ResolveString(1898145182), ResourceStrings.ResolveString(1898145192) }));
        }

        private static void CheckValidSignatureFormat(PdfSignatureFormat signatureFormat, PdfSignatureLevel signatureLevel)
        {
            if (signatureLevel == PdfSignatureLevel.None)
            {
                // At level None every listed format is accepted; any other value throws.
                if (!SignatureFormats.IsRSASignatureFormat(signatureFormat)
                    && signatureFormat != PdfSignatureFormat.PKCS7
                    && !SignatureFormats.IsTimestampFormat(signatureFormat)
                    && signatureFormat != PdfSignatureFormat.CAdES)
                {
                    throw new InvalidOperationException(ResourceStrings.ResolveString(1898145224));
                }
            }
            else if (signatureFormat != PdfSignatureFormat.CAdES)
            {
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898125898));
            }
        }

        private static void CheckValidTimestamper(PdfTimestamper? timestamper, PdfSignatureLevel signatureLevel)
        {
            if (signatureLevel >= PdfSignatureLevel.BaselineLT && timestamper == null)
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898126147));
        }

        private static void CheckValidValidationInfo(PdfSignatureValidationInfo? validationInfo, PdfSignatureLevel signatureLevel)
        {
            if (signatureLevel >= PdfSignatureLevel.BaselineT && validationInfo != null)
            {
                if (validationInfo.CertificateRevocationLists.Count > 0 || validationInfo.OnlineCertificateStatusProtocolResponses.Count > 0)
                    throw new InvalidOperationException(ResourceStrings.ResolveString(1898125390));
            }
        }

        private static void CheckValidPolicyIdentifier(PdfSignaturePolicyIdentifier? signaturePolicyIdentifier, string? reason, PdfSignatureLevel signatureLevel)
        {
            if (signatureLevel >= PdfSignatureLevel.BaselineT && signaturePolicyIdentifier != null && reason != null)
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898125792));
        }

        private static void CheckValidDate(DateTimeOffset? date, PdfSignatureLevel signatureLevel)
        {
            if (signatureLevel >= PdfSignatureLevel.BaselineT && date == null)
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898127104));
        }

        private void CheckValidPropertyValues(PdfSignatureLevel signatureLevel)
        {
            CheckValidSignatureFormat(this.signatureFormat, signatureLevel);
            CheckValidDate(this.date, signatureLevel);
            CheckValidPolicyIdentifier(this.signaturePolicyIdentifier, this.reason, signatureLevel);
            CheckValidValidationInfo(this.validationInfo, signatureLevel);
            CheckValidTimestamper(this.timestamper, signatureLevel);
        }

        PdfSignature SignatureHandler.CreateSignature(PdfSignatureField field) => this.CreateSignature(field);
        PdfVersion SignatureHandler.GetCatalogVersion(PdfSignatureField field, out PdfName? additionalExtensionLevel, out int additionalExtensionNumber) => this.GetCatalogVersion(field, out additionalExtensionLevel, out additionalExtensionNumber);
        byte[] SignatureHandler.ComputeSignature(Stream pdfFileStream) => this.ComputeSignature(pdfFileStream);
    }
}
