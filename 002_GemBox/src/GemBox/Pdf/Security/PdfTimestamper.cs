using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Security {

	/// <summary>
	/// Represents a class for adding a time-stamp to a PDF file.
	/// </summary>
	public class PdfTimestamper : SignatureHandler {
		#region [Fields]

		/// <summary>
		/// Request object built from the address; the credential setters only take effect when it
		/// is a ProxyRequest.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly SignerIdentity tsa;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string address;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string username;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string password;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string accessToken;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfDigitalId clientId;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IWebProxy proxy;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfHashAlgorithm hashAlgorithm = PdfHashAlgorithm.SHA512;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int tokenLength;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool certReq = true;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string applicationName = ComponentInfo.Title;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string applicationVersion = ComponentInfo.Version;
		/// <summary>
		/// Fixed sample data sent once to measure the size of a real token from the authority.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly byte[] estimationData = System.Text.Encoding.UTF8.GetBytes(ResourceStrings.ResolveString(1898116326));

		#endregion

		#region [Constructors]

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfTimestamper"/> class.
		/// </summary>
		protected PdfTimestamper() {
			// The parameterless constructor leaves address and request null, so any request it
			// makes fails in ThrowIfAddressMissing unless a derived class overrides the token
			// members.
			this.ApplicationName = null;
			this.ApplicationVersion = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfTimestamper"/> class.
		/// </summary>
		/// <param name="address">The address of the timestamp authority.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// <paramref name="address"/> is null.
		/// </exception>
		public PdfTimestamper(string address) {
			this.address = address ?? throw new ArgumentNullException(nameof(address));

			this.tsa = RequestBase.Create(address);
		}

		#endregion

		#region [Properties]

		/// <summary>
		/// Gets the address of the timestamp authority.
		/// </summary>
		/// <value>
		/// The address of the timestamp authority.
		/// </value>
		public string Address => address;

		/// <summary>
		/// Gets or sets the username used when communicating with the timestamp authority.
		/// </summary>
		/// <value>
		/// The username used when communicating with the timestamp authority.
		/// </value>
		public string Username
		{
			get => username;
			set {
				this.username = value;
				if (this.tsa is ProxyRequest tsa)
					tsa.SetEndpoint(this.username);
			}
		}

		/// <summary>
		/// Gets or sets the password used when communicating with the timestamp authority.
		/// </summary>
		/// <value>
		/// The password used when communicating with the timestamp authority.
		/// </value>
		public string Password
		{
			get => password;
			set {
				this.password = value;
				if (this.tsa is ProxyRequest tsa)
					tsa.SetAuthToken(this.password);
			}
		}

		/// <summary>
		/// Gets or sets the access token used when communicating with the timestamp authority.
		/// </summary>
		/// <value>
		/// The access token used when communicating with the timestamp authority.
		/// </value>
		public string AccessToken
		{
			get => accessToken;
			set {
				this.accessToken = value;
				if (this.tsa is ProxyRequest tsa)
					tsa.SetClientId(this.accessToken);
			}
		}

		/// <summary>
		/// Gets or sets the client certificate/digital ID used for the mutual TLS authentication when communicating with the timestamp authority.
		/// </summary>
		/// <value>
		/// The client certificate/digital ID used for the mutual TLS authentication when communicating with the timestamp authority - if null, no client certificate will be used.
		/// </value>
		public PdfDigitalId ClientId
		{
			get => clientId;
			set {
				this.clientId = value;
				if (this.tsa is ProxyRequest tsa) {
					tsa.GetAttachments().Clear();
					if (this.clientId != null)
						tsa.GetAttachments().Add((ICryptoProvider)this.clientId);
				}
			}
		}

		/// <summary>
		/// Gets or sets the proxy used when communicating with the timestamp authority.
		/// </summary>
		/// <value>
		/// The proxy used when communicating with the timestamp authority.
		/// </value>
		public IWebProxy Proxy
		{
			get => proxy;
			set {
				this.proxy = value;
				if (this.tsa is ProxyRequest tsa)
					tsa.SetProxy(this.proxy);
			}
		}

		/// <summary>
		/// Gets or sets the hash algorithm.
		/// </summary>
		/// <value>
		/// The hash algorithm. The default value is <see cref="PdfHashAlgorithm.SHA512"/>.
		/// </value>
		public PdfHashAlgorithm HashAlgorithm
		{
			get => hashAlgorithm;
			set {
				this.hashAlgorithm = value;
				// The hash algorithm changes the token size, so the cached estimate is cleared and
				// measured again on next use.
				this.tokenLength = 0;
			}
		}

		internal bool GetRequestCertificate()
			=> this.certReq;

		internal void SetRequestCertificate(bool certReq) {
			this.certReq = certReq;
			// Including the certificate changes the token size, so the cached estimate is cleared.
			this.tokenLength = 0;
		}

		/// <summary>
		/// Gets or sets the name of the application that creates the timestamp.
		/// </summary>
		/// <value>
		/// The name of the application that creates the timestamp.
		/// By default, it is the value of the <see cref="ComponentInfo.Title"/> property.
		/// </value>
		public string ApplicationName {
			get => applicationName;
			set => this.applicationName = value;
		}

		/// <summary>
		/// Gets or sets the version of the application that creates the timestamp.
		/// </summary>
		/// <value>
		/// The version of the application that creates the timestamp.
		/// By default, it is the value of the <see cref="ComponentInfo.Version"/> property.
		/// </value>
		public string ApplicationVersion {
			get => applicationVersion;
			set => this.applicationVersion = value;
		}

		#endregion

		#region [Methods]

		private PdfSignature CreateTimestampSignature() {
			PdfSignature signature = PdfSignature.CreateEmpty();
			signature.SetObjectType(PdfObjectType.DocTimeStamp);
			signature.SetSubFilter(PdfSignatureFormat.RFC3161);
			// Reading this property may contact the authority to measure the placeholder size.
			signature.ContentsLength = this.EstimatedTimestampTokenLength;
			signature.SetBuildProperties(this.ApplicationName, this.ApplicationVersion);
			return signature;
		}

		private static PdfVersion GetTimestampOptions(out PdfName subfilter, out int contentsLength) {
			subfilter = PdfVersionObject.typeName;
			// Unused values returned through the handler interface; only the version and subfilter
			// are consumed.
			contentsLength = 8;
			return PdfVersion.PDF_1_7;
		}

		/// <summary>
		/// Gets an estimate of the length of the timestamp token.
		/// </summary>
		/// <value>
		/// An estimate of the length of the timestamp token, used as a hint for the length of the placeholder for the signature contents.
		/// </value>
		/// <exception cref="NotImplementedException">
		/// <see cref="Address"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// An I/O error occurred while communicating with the timestamp authority.
		/// </exception>
		protected internal virtual int EstimatedTimestampTokenLength {
			get {
				// Zero marks "not measured", so the first call makes a network round trip and
				// later calls reuse the result.
				if (this.tokenLength == 0) {
					this.ThrowIfAddressMissing();
					var token = this.RequestTimestampToken(estimationData);
					// The 32 bytes of slack cover variation between tokens, e.g. a 5000-byte
					// sample token reserves 5032.
					this.tokenLength = token.Length + 32;
				}
				return this.tokenLength;
			}
		}

		/// <summary>
		/// Gets the timestamp token for the specified content.
		/// </summary>
		/// <param name="content">The content.</param>
		/// <returns>The timestamp token.</returns>
		/// <exception cref="NotImplementedException">
		/// <see cref="Address"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// An I/O error occurred while communicating with the timestamp authority.
		/// </exception>
		protected internal virtual byte[] GetTimestampToken(Stream content) {
			this.ThrowIfAddressMissing();
			// The whole stream is read into memory before it is hashed and sent.
			return this.RequestTimestampToken(StreamExtensions3.ToByteArrayFast(content));
		}

		private byte[] RequestTimestampToken(byte[] data)
			=> HashAlgorithmRegistry.CertificateInterop.RequestTimestamp(this.tsa, data, this.hashAlgorithm.ToString(), null, null, this.certReq, null);

		private void ThrowIfAddressMissing() {
			// Reached by instances created without an address; the message names Address and
			// SetSignatureHandler as the members to use.
			if (this.Address == null)
				throw new NotImplementedException(FormatHelpers.FormatTypeMembers(typeof(PdfTimestamper),
					new[] { nameof(this.Address), typeof(PdfSignatureValidator).FullName + "." + nameof(PdfSignatureValidator.SetSignatureHandler) }));
		}

		PdfSignature SignatureHandler.CreateSignature(PdfSignatureField _)
			=> this.CreateTimestampSignature();

		PdfVersion SignatureHandler.GetSignatureOptions(PdfSignatureField _, out PdfName subfilter, out int contentsLength)
			=> GetTimestampOptions(out subfilter, out contentsLength);

		byte[] SignatureHandler.ComputeSignature(Stream content)
			=> this.GetTimestampToken(content);

		#endregion
	}
}
