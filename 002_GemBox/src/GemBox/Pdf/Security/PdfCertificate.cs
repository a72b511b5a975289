using System;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace GemBox.Pdf.Security
{
	/// <summary>
	/// An object that communicates key identification information about a signer.
	/// </summary>
	public sealed class PdfCertificate : IEquatable<PdfCertificate>, ICryptoProvider
	{
		/// <summary>
		/// Holds a file name, raw bytes or an X509Certificate2, depending on the constructor; it is
		/// never null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly object _source;

		/// <summary>
		/// Filled lazily by GetHandle and then reused for every later call.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CertificateInfo? _sinkCertificate;

		/// <summary>
		/// Zero marks "not yet computed", so a computed value of zero is recomputed on each call.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _hashCode;

		/// <summary>
		/// Gets a <see cref="PdfCertificate"/> from the certificate file.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="fileName"/> is <see langword="null"/>.</exception>
		public PdfCertificate(string fileName)
			: this(fileName, nameof(fileName))
		{
		}

		internal PdfCertificate(byte[] content)
			: this(content, nameof(content))
		{
		}

		/// <summary>
		/// Gets a <see cref="PdfCertificate"/> from the <see cref="X509Certificate2"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="source"/> is not <see cref="X509Certificate2"/>.</exception>
		public PdfCertificate(object source)
			: this(CheckX509Core(source), nameof(source))
		{
		}

		/// <summary>
		/// All public and internal wrapping constructors funnel through here, so the null check
		/// reports the caller's parameter name.
		/// </summary>
		private PdfCertificate(object source, string paramName)
		{
			_source = source ?? throw new ArgumentNullException(paramName);
		}

		/// <summary>
		/// The handle is already known here, so the source becomes its raw bytes and GetHandle
		/// skips resolving.
		/// </summary>
		internal PdfCertificate(CertificateInfo sinkCertificate)
		{
			_sinkCertificate = sinkCertificate;
			_source = sinkCertificate.GetRawData();
		}

		internal object GetSource()
		{
			return _source;
		}

		/// <summary>
		/// Gets the <see cref="PdfCertificate"/> instance from .pem file content.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="pem"/> is <see langword="null"/>.</exception>
		public static PdfCertificate FromPem(string pem)
		{
			Guard.ThrowIfNull(pem, nameof(pem));

			// Only text that starts and ends exactly with the markers takes this path; leading or
			// trailing whitespace or a trailing newline sends it to the X509Certificate2 fallback.
			if (TryGetSignedPdfContent(pem, "-----BEGIN CERTIFICATE-----", "-----END CERTIFICATE-----", out byte[]? content))
				return new PdfCertificate(content);

			// Any other text is handed to X509Certificate2 as ASCII bytes, and only the exported
			// certificate bytes are kept, so no key travels with the wrapper.
			var certificate = new X509Certificate2(Encoding.ASCII.GetBytes(pem));
			var certificateWrapper = new PdfCertificate(certificate.Export(X509ContentType.Cert));
			// The wrapper owns a byte copy, so disposing the temporary certificate here does not
			// affect it.
			certificate.Dispose();
			return certificateWrapper;
		}

		private static bool TryGetSignedPdfContent(string s, string beginMarker, string endMarker, out byte[]? content)
		{
			if (s.StartsWith(beginMarker, StringComparison.Ordinal) && s.EndsWith(endMarker, StringComparison.Ordinal))
			{
				// The Base64 body is taken between the markers; embedded line breaks are skipped
				// by Convert.FromBase64String, while other invalid characters throw
				// FormatException.
				content = Convert.FromBase64String(s.Substring(beginMarker.Length, s.Length - (beginMarker.Length + endMarker.Length)));
				return true;
			}

			content = default;
			return false;
		}

		/// <summary>
		/// Gets the <see cref="PdfCertificate"/> instance with the corresponding properties.
		/// </summary>
		/// <param name="subjectName">An X.500 distinguished name that identifies the entity associated with <paramref name="subjectPublicKey"/>. The name is recorded in the subject field of the certificate.</param>
		/// <param name="subjectPublicKey"><see cref="byte"/>[] that corresponds to the certificate public key, or <see cref="string"/> that represents Base64 encoded content. A signer has to use private key that corresponds to the public key in certificate.</param>
		/// <param name="issuer">Issuer that signs the certificate.</param>
		/// <param name="notBefore">A <see cref="DateTimeOffset"/> object that contains the date and time from which the certificate is valid.</param>
		/// <param name="notAfter">A <see cref="DateTimeOffset"/> object that contains the date and time after which the certificate is no longer valid.</param>
		/// <param name="serialNumber">A byte array to use as the certificate's serial number, or <see langword="null"/> to have the serial number auto-generated.</param>
		/// <param name="extensions">An X509ExtensionCollection to include in the final certificate (or <see langword="null"/> to skip the extensions).</param>
		/// <param name="hashAlgorithm">The hash algorithm to use when creating a signature.</param>
		/// <param name="rsaSignaturePadding">Specifies the padding mode to use with RSA signing.</param>
		/// <returns><see cref="PdfCertificate"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="subjectName"/>, <paramref name="subjectPublicKey"/>, or <paramref name="issuer"/> is <see langword="null"/>.</exception>
		/// <exception cref="FormatException"><paramref name="subjectPublicKey"/> is <see cref="string"/> and it's not Base64 encoded content.</exception>
		public static PdfCertificate Create(string subjectName, object subjectPublicKey, PdfDigitalId? issuer, DateTimeOffset notBefore, DateTimeOffset notAfter, byte[]? serialNumber = default,
			X509ExtensionCollection? extensions = null, PdfHashAlgorithm hashAlgorithm = PdfHashAlgorithm.SHA256, PdfRSASignaturePadding? rsaSignaturePadding = default)
		{
			Guard.ThrowIfNull(subjectName, nameof(subjectName));
			Guard.ThrowIfNull(subjectPublicKey, nameof(subjectPublicKey));
			Guard.ThrowIfNull(issuer, nameof(issuer));

			// A PEM public key is reduced to its DER bytes; any other string is passed through as
			// Base64 content, and byte arrays are passed unchanged.
			if (subjectPublicKey is string publicKey && TryGetSignedPdfContent(publicKey, "-----BEGIN PUBLIC KEY-----", "-----END PUBLIC KEY-----", out byte[]? contentData))
				subjectPublicKey = contentData;

			return new PdfCertificate((HashAlgorithmRegistry.CertificateInterop.Create(subjectName, subjectPublicKey, issuer!, notBefore, notAfter, serialNumber,
				extensions, hashAlgorithm.ToString(), rsaSignaturePadding)));
		}

		/// <summary>
		/// Runs before the private constructor, so a wrong type throws ArgumentException; null
		/// passes through here and is rejected there with ArgumentNullException.
		/// </summary>
		private static object CheckX509Core(object source)
		{
			if (source is not X509Certificate2)
				throw new ArgumentException("Source is not X509Certificate2.", nameof(source));

			return source;
		}

		internal CertificateInfo GetHandle()
		{
			// Resolved once and cached; Equals, GetHashCode, ToString and the subject properties
			// all go through this handle.
			return _sinkCertificate ??= HashAlgorithmRegistry.CertificateInterop.Resolve(this);
		}

		/// <summary>
		/// Gets the complete subject name of certificate.
		/// </summary>
		public string Subject => GetHandle().GetSubject().GetText();

		/// <summary>
		/// Gets the Common Name (CN) X500DistinguishedName name that corresponds to subject name of certificate.
		/// </summary>
		public string? SubjectCommonName => GetHandle().GetSubject().GetAttribute("CN")!;

		/// <summary>
		/// Cached the same way as the handle, with zero meaning not yet computed.
		/// </summary>
		internal int ComputeHashCode()
		{
			return _hashCode != 0
				? _hashCode
				: _hashCode = HashAlgorithmRegistry.CertificateInterop.GetSubjectPublicKeyBitLength(this);
		}

		internal string[] GetKeyUsages() => GetHandle().GetBasicConstraints(HashAlgorithmRegistry.CertificateInterop).GetNames();

		internal string[] GetDistributionPoints() => GetHandle().GetKeyUsage(HashAlgorithmRegistry.CertificateInterop).GetDistributionPoints();

		internal string[] GetAccessLocations() => GetHandle().GetKeyUsage(HashAlgorithmRegistry.CertificateInterop).GetAccessLocations();

		internal string GetAlgorithmName() => GetHandle().GetEnhancedKeyUsage(HashAlgorithmRegistry.CertificateInterop).GetAlgorithmName();

		internal bool HasPrivateKey() => GetHandle().IsCertificateAuthorityFlag();

		internal string GetSerialNumber() => BinaryText.ToHex(GetHandle().GetPublicKey());

		/// <inheritdoc/>
		public byte[] GetRawData() => (byte[])GetHandle().GetRawData().Clone();

		/// <inheritdoc/>
		public bool Equals(PdfCertificate? other) => other is not null && GetHandle().Equals(other.GetHandle());

		/// <inheritdoc/>
		public override bool Equals(object? obj) => obj is PdfCertificate other && Equals(other);

		/// <inheritdoc/>
		public override int GetHashCode() => GetHandle().GetHashCode();

		/// <inheritdoc/>
		public override string ToString() => GetHandle().ToString();

		internal byte[] ComputeDigest(PdfHashAlgorithm hashAlgorithm, bool calculateHash)
		{
			return HashAlgorithmRegistry.CertificateInterop.SignData(GetHandle(), hashAlgorithm.ToString(), calculateHash);
		}

		#region (Explicit) ICryptoProvider

		object ICryptoProvider.GetCertificate()
		{
			return GetSource();
		}

		object? ICryptoProvider.GetPrivateKey()
		{
			// A bare certificate carries no private key, so signing must come through a
			// PdfDigitalId.
			return default;
		}

		X509KeyStorageFlags ICryptoProvider.GetKeyStorageFlags()
		{
			return X509KeyStorageFlags.DefaultKeySet;
		}

		bool ICryptoProvider.IsExportable()
		{
			return false;
		}

		bool ICryptoProvider.IsPersistent()
		{
			return false;
		}

		bool ICryptoProvider.IsMachineKeySet()
		{
			return false;
		}

		bool ICryptoProvider.IsUserKeySet()
		{
			return false;
		}

		bool ICryptoProvider.IsAccessible()
		{
			return true;
		}

		byte[] ICryptoProvider.Encrypt(byte[] hashAlgorithmOidNameData, string hashAlgorithmName, object? store)
		{
			throw new NotSupportedException();
		}

		bool ICryptoProvider.VerifySignature(byte[] hashData, byte[] signatureData, string hashAlgorithmOidName, object? store)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
