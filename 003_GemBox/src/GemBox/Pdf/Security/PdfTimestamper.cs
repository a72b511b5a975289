/*
 * Requests RFC 3161 timestamp tokens from a timestamp authority and serves as an IPdfSigner that
 * produces document timestamp signatures. The public constructor builds a network client from the
 * server address. The credential, client certificate and proxy setters are forwarded to that
 * client only when it is an HTTP client. Before signing, the signature's Contents size is reserved
 * from EstimatedTimestampTokenLength. That estimate is found once by requesting a real token for
 * sample data and is cached until the hash algorithm or the signer-certificate option changes.
 * Derived classes built with the protected constructor have no address and must override both the
 * estimate and GetTimestampToken.
 */
namespace GemBox.Pdf.Security
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Text;
    using GemBox.IO;
    using GemBox.Pdf.Forms;
    using GemBox.Pdf.Objects;
    using Transports = GemBox.Cryptography.X509.Transports;

    /// <summary>
    /// Represents the service from which timestamp tokens can be requested.
    /// </summary>
    internal class PdfTimestamper : IPdfSigner
    {
        /// <summary>
        /// Additional padding added to estimateded timestamp token length.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const int ESTIMATED_EXTRA_PADDING = 32;

        /// <summary>
        /// Null for derived classes built with the protected constructor. All network calls go
        /// through this client.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly Transports.ITimeStampClient timestampClient;

        /// <summary>
        /// Null when the protected constructor is used. VerifyAddressNotNull relies on this to
        /// detect derived classes that have not overridden the network members.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly string address;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string? username;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string? password;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDigitalId? clientId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IWebProxy? proxy;

        /// <summary>
        /// A value of 0 means "not yet measured". The estimate getter computes it on first use, and
        /// changing token-affecting settings resets it to 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int estimatedTimestampTokenLength;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfHashAlgorithm hashAlgorithm = PdfHashAlgorithm.SHA512;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool requestSignerCertificate = true;

        /// <summary>
        /// Gets or sets an application name used in timestamp signature dictionary.
        /// </summary>
        public string? ApplicationName { get; set; } = ComponentInfo.Title;

        /// <summary>
        /// Gets or sets an application version used in timestamp signature dictionary.
        /// </summary>
        public string? ApplicationVersion { get; set; } = ComponentInfo.Version;

        /// <summary>
        /// Creates a new instance of the <see cref="PdfTimestamper"/> class.
        /// </summary>
        protected PdfTimestamper()
        {
            // Derived timestamping classes leave the Build application name and version unset
            // unless they assign them.
            this.ApplicationName = null;
            this.ApplicationVersion = null;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PdfTimestamper"/> class with the specified timestamping server address.
        /// </summary>
        /// <param name="address">A URI of the timestamp authority server.</param>
        /// <exception cref="ArgumentNullException"><paramref name="address"/> is null.</exception>
        public PdfTimestamper(string address)
        {
            this.address = address ?? throw new ArgumentNullException(nameof(address));
            // The client type depends on the address. The setters below check for the HTTP client
            // type.
            this.timestampClient = Transports.NetworkTimeStampClient.Create(this.address);
        }

        /// <summary>
        /// Gets the address of the server from which timestamp tokens can be requested.
        /// </summary>
        public string Address { get { return this.address; } }

        /// <summary>
        /// Gets or sets the username for authenticating with the timestamping server.
        /// </summary>
        public string? Username
        {
            get { return this.username; }
            set
            {
                this.username = value;

                // Stored either way, but only an HTTP client receives the username.
                if (this.timestampClient is Transports.HttpTimeStampClient httpTimestampClient)
                    httpTimestampClient.UserName = this.username;
            }
        }

        /// <summary>
        /// Gets or sets the password for authenticating with the timestamping server.
        /// </summary>
        public string? Password
        {
            get { return this.password; }
            set
            {
                this.password = value;

                if (this.timestampClient is Transports.HttpTimeStampClient httpTimestampClient)
                    httpTimestampClient.Password = this.password;
            }
        }

        /// <summary>
        /// Gets or sets the digital identification to use for authenticating the client.
        /// </summary>
        public PdfDigitalId? ClientId
        {
            get { return this.clientId; }
            set
            {
                this.clientId = value;

                if (this.timestampClient is Transports.HttpTimeStampClient httpTimestampClient)
                {
                    // Replaces any earlier identity, so at most one client certificate is sent,
                    // and null removes it.
                    httpTimestampClient.ClientDigitalIds.Clear();

                    if (this.clientId != null)
                        httpTimestampClient.ClientDigitalIds.Add(this.clientId);
                }
            }
        }

        /// <summary>
        /// Gets or sets a web proxy used for communicating with the timestamping server.
        /// </summary>
        public IWebProxy? Proxy
        {
            get { return this.proxy; }
            set
            {
                this.proxy = value;

                if (this.timestampClient is Transports.HttpTimeStampClient httpTimestampClient)
                    httpTimestampClient.Proxy = this.proxy;
            }
        }

        /// <summary>
        /// Gets or sets the hash algorithm which is used in timestamp tokens.
        /// </summary>
        public PdfHashAlgorithm HashAlgorithm
        {
            get { return this.hashAlgorithm; }
            set
            {
                this.hashAlgorithm = value;
                // The token size depends on the digest algorithm, so the cached estimate is
                // discarded and re-measured on next use.
                this.estimatedTimestampTokenLength = 0;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly byte[] DummyData = Encoding.UTF8.GetBytes("Dummy data");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool RequestSignerCertificate
        {
            get { return this.requestSignerCertificate; }
            set
            {
                this.requestSignerCertificate = value;
                // Including the signer certificate changes the token size, so the estimate is
                // invalidated.
                this.estimatedTimestampTokenLength = 0;
            }
        }

        private PdfSignature InitializeSignature()
        {
            PdfSignature signature = PdfSignature.Create();
            signature.Type = PdfObjectType.DocTimeStamp;
            signature.Format = PdfSignatureFormat.RFC3161;
            // Reading the estimate can trigger a network request the first time. This reserves
            // space in Contents before the real token is known.
            signature.ContentsLength = this.EstimatedTimestampTokenLength;
            signature.SetProp_Build(this.ApplicationName, this.ApplicationVersion);

            return signature;
        }

        private PdfVersion GetPdfVersion(out PdfName? developerExtensionsKey, out int extensionLevel)
        {
            // Always reports PDF 1.7 with the ADBE developer extension at level 8, whatever the
            // field.
            developerExtensionsKey = PdfDeveloperExtensions.ADBEName;
            extensionLevel = 8;

            return PdfVersion.PDF_1_7;
        }

        /// <summary>
        /// Gets the estimated timestamp token length.
        /// Override to return timestamp token length without requesting timestamp token for specific <see cref="HashAlgorithm"/> value.
        /// Default implementation performs network call in order to gather timestamp token length.
        /// The implementation is executed only once for specific <see cref="HashAlgorithm"/> value.
        /// </summary>
        /// <exception cref="NotImplementedException">Server address is null.</exception>
        protected internal virtual int EstimatedTimestampTokenLength
        {
            get
            {
                if (this.estimatedTimestampTokenLength == 0)
                {
                    this.VerifyAddressNotNull();
                    // Token length plus 32 bytes of padding. Example: a 4000-byte sample token
                    // gives a reserved length of 4032.
                    this.estimatedTimestampTokenLength = this.GetTimestampTokenCore(DummyData).Length + ESTIMATED_EXTRA_PADDING;
                }

                return this.estimatedTimestampTokenLength;
            }
        }

        /// <summary>
        /// Gets the timestamp token on provided <paramref name="content"/>.
        /// </summary>
        /// <param name="content">Content on which timestamp is created.</param>
        /// <exception cref="NotImplementedException">Server address is null.</exception>
        protected internal virtual byte[] GetTimestampToken(Stream content)
        {
            this.VerifyAddressNotNull();
            // The whole content is loaded as a byte array before being sent for timestamping.
            return this.GetTimestampTokenCore(content.GetBufferOrToArray());
        }

        private byte[] GetTimestampTokenCore(byte[] content)
        {
            // Passes the hash algorithm by its enum name and requests the signer certificate
            // according to requestSignerCertificate. The three null arguments are passed as-is.
            return PdfCryptoService.Default.GetTimeStampToken(this.timestampClient, content, this.hashAlgorithm.ToString(), null, null, this.requestSignerCertificate, null);
        }

        private void VerifyAddressNotNull()
        {
            // A missing address means a derived class is relying on the network-based members, so
            // the error names the members it must override.
            if (this.Address == null)
                throw new NotImplementedException(Messages.DerivedClassMustOverride(typeof(PdfTimestamper), "'" + nameof(this.EstimatedTimestampTokenLength) + "' property", "'" + nameof(this.GetTimestampToken) + "' method"));
        }

        #region IPdfSigner

        PdfSignature IPdfSigner.InitializeSignature(PdfSignatureField field)
        {
            return this.InitializeSignature();
        }

        PdfVersion IPdfSigner.GetPdfVersion(PdfSignatureField field, out PdfName? developerExtensionsKey, out int extensionLevel)
        {
            return this.GetPdfVersion(out developerExtensionsKey, out extensionLevel);
        }

        byte[] IPdfSigner.ComputeSignature(Stream pdfFileStream)
        {
            // The computed signature is the timestamp token for the PDF bytes, so a derived
            // class's GetTimestampToken override also governs signing.
            return this.GetTimestampToken(pdfFileStream);
        }

        #endregion IPdfSigner
    }
}
