using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using GemBox.Cryptography;
using GemBox.Cryptography.X509;

namespace GemBox.Pdf.Security;

/// <summary>
/// Represents a public key certificate.
/// </summary>
internal sealed class PdfCertificate : IEquatable<PdfCertificate>, IDigitalId
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string pemPrefix = "-----BEGIN CERTIFICATE-----";

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string pemSuffix = "-----END CERTIFICATE-----";

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CertificateData? data;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int publicKeySize;

	/// <summary>
	/// Gets the object that was used to initialize this instance.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal object Source { get; }

	/// <summary>
	/// Creates a <see cref="PdfCertificate"/> instance from the specified PEM encoded certificate.
	/// </summary>
	/// <param name="pem">The PEM encoded certificate text.</param>
	/// <returns>The created <see cref="PdfCertificate"/> instance.</returns>
	public static PdfCertificate FromPem(string pem)
	{
		// A PEM block counts only when the text starts and ends exactly with the markers, so
		// leading or trailing whitespace or a newline sends the text to the X509Certificate2 path
		// below.
		if (pem.StartsWith(PdfCertificate.pemPrefix, StringComparison.Ordinal) &&
			pem.EndsWith(PdfCertificate.pemSuffix, StringComparison.Ordinal))
		{
			// The slice keeps only what lies between the markers; for example, 100 characters of
			// text minus 27 for the prefix and 25 for the suffix leaves 48 characters of base64
			// for decoding.
			byte[] rawData = Convert.FromBase64String(pem.Substring(PdfCertificate.pemPrefix.Length, pem.Length - (PdfCertificate.pemPrefix.Length + PdfCertificate.pemSuffix.Length)));

			return new PdfCertificate(rawData);
		}

		// Text that is not a bare PEM block is parsed by the platform, and Export(Cert) gives its
		// DER encoding, so this path also ends in a byte-array-based certificate.
		using var cert = new X509Certificate2(Encoding.ASCII.GetBytes(pem));
		var rawData2 = cert.Export(X509ContentType.Cert);

		return new PdfCertificate(rawData2);
	}

	internal static PdfCertificate Create(string subjectName, PublicKey subjectPublicKey, PdfDigitalId issuer, DateTimeOffset notBefore, DateTimeOffset notAfter, byte[]? serialNumber = null, X509ExtensionCollection? extensions = null, PdfHashAlgorithm hashAlgorithm = PdfHashAlgorithm.SHA256, PdfRSASignaturePadding? rsaSignaturePadding = null)
	{
		if (subjectName == null)
			throw new ArgumentNullException(nameof(subjectName));
		if (subjectPublicKey == null)
			throw new ArgumentNullException(nameof(subjectPublicKey));
		if (issuer == null)
			throw new ArgumentNullException(nameof(issuer));

		// The issuer digital ID supplies the signing key, and the hash algorithm is passed by its
		// enum name.
		var certificateData = PdfCryptoService.Default.CreateCertificate(
			subjectName, subjectPublicKey, issuer, notBefore, notAfter,
			serialNumber, extensions, hashAlgorithm.ToString(), rsaSignaturePadding);

		return new PdfCertificate(certificateData);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfCertificate"/> class from a certificate file.
	/// </summary>
	/// <param name="fileName">The file name of the certificate file.</param>
	/// <exception cref="ArgumentNullException"><paramref name="fileName"/> is <c>null</c>.</exception>
	public PdfCertificate(string fileName)
		: this(fileName, nameof(fileName))
	{
	}

	internal PdfCertificate(byte[] rawData)
		: this(rawData, nameof(rawData))
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfCertificate"/> class from the specified source object.
	/// </summary>
	/// <param name="source">
	/// The source of certificate.
	/// The type that is supported as source object is <see cref="X509Certificate2"/>.
	/// </param>
	/// <exception cref="ArgumentNullException"><paramref name="source"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentException"><paramref name="source"/> is not of supported type.</exception>
	public PdfCertificate(object source)
		: this(PdfCertificate.VerifySource(source), nameof(source))
	{
	}

	/// <summary>
	/// Every public and internal constructor except the CertificateData one ends here, so Source is
	/// never null. The parameter name is passed in so the exception names the caller's argument.
	/// </summary>
	private PdfCertificate(object source, string sourceParamName)
	{
		this.Source = source ?? throw new ArgumentNullException(sourceParamName);
	}

	/// <summary>
	/// When data is built up front, Source is the raw byte array, and the lazy parse in Data is
	/// never needed.
	/// </summary>
	internal PdfCertificate(CertificateData certificateData)
	{
		this.data = certificateData;
		this.Source = certificateData.RawData;
	}

	private static object VerifySource(object source) => source is X509Certificate2
		? source
		: throw new ArgumentException("The certificate source must be an instance of a System.Security.Cryptography.X509Certificates.X509Certificate2 type.", nameof(source));

	/// <summary>
	/// The parse happens on first access and is cached, so a malformed source fails here rather
	/// than in the constructor.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal CertificateData Data => this.data ??= PdfCryptoService.Default.GetCertificateData(this);

	/// <summary>
	/// Returns the subject name.
	/// </summary>
	public string Subject => this.Data.Subject.Name;

	/// <summary>
	/// Returns the subject common name.
	/// </summary>
	public string SubjectCommonName => this.Data.Subject.GetAttributeValue("CN");

	/// <summary>
	/// Zero marks "not yet computed", so if the service ever returns 0, it is called again on each
	/// access.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int PublicKeySize => this.publicKeySize != 0 ? this.publicKeySize : (this.publicKeySize = PdfCryptoService.Default.GetPublicKeySize(this));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal string?[] CrlDistributionPoints => this.Data.GetCrlDistributionPoints(PdfCryptoService.Default).Locations;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal string?[] IssuerLocations => this.Data.GetAuthorityInfoAccess(PdfCryptoService.Default).IssuerLocations;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal string?[] OcspResponderLocations => this.Data.GetAuthorityInfoAccess(PdfCryptoService.Default).OcspResponderLocations;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal string? AdobeTimestampLocation => this.Data.GetAdobeTimestamp(PdfCryptoService.Default).Location;

	/// <summary>
	/// Returns a copy of the raw data of the certificate.
	/// </summary>
	/// <returns>The copy of the raw data of the certificate.</returns>
	public byte[] GetRawData() => (byte[])this.Data.RawData.Clone();

	/// <summary>
	/// Determines is the current <see cref="PdfCertificate"/> object is equal to the specified certificate.
	/// </summary>
	/// <param name="other">The <see cref="PdfCertificate"/> object to compare with the current certificate.</param>
	/// <returns>
	/// <c>true</c> if the specified <see cref="PdfCertificate"/> object is equal to the current certificate; otherwise <c>false</c>.
	/// </returns>
	public bool Equals(PdfCertificate? other) =>
		other != null &&
		this.Data.Equals(other.Data);

	/// <summary>
	/// Determines is the current <see cref="PdfCertificate"/> object is equal to the specified object.
	/// </summary>
	/// <param name="obj">The object to compare with the current certificate.</param>
	/// <returns>
	/// <c>true</c> if the specified object is equal to the current certificate; otherwise <c>false</c>.
	/// </returns>
	public override bool Equals(object? obj) => this.Equals(obj as PdfCertificate);

	/// <summary>
	/// Serves as the default hash function. 
	/// </summary>
	/// <returns>
	/// A hash code for the current <see cref="PdfCertificate"/> object. 
	/// </returns>
	public override int GetHashCode() => this.Data.GetHashCode();

	/// <summary>
	/// Returns a string that represents the current certificate.
	/// </summary>
	/// <returns>A string that represents the current certificate.</returns>
	public override string ToString() => this.Data.ToString();

	internal byte[] GenerateEssSigningCertificateV2(PdfHashAlgorithm hashAlgorithm, bool includeIssuerAndSerial) =>
		PdfCryptoService.Default.GenerateEssSigningCertificateV2(this.Data, hashAlgorithm.ToString(), includeIssuerAndSerial);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	object? IDigitalId.Source => this.Source;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	object? IDigitalId.Password => null;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	X509KeyStorageFlags IDigitalId.KeyStorageFlags => X509KeyStorageFlags.DefaultKeySet;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IDigitalId.HasExternalPrivateKey => false;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IDigitalId.HasExternalPublicKey => false;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IDigitalId.GenerateDigestInfoForExternal => false;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IDigitalId.IsExternalPrivateKeyForDelaySign => false;
	/// <summary>
	/// A certificate alone has no private key, so these members must not be reached through this
	/// type.
	/// </summary>
	byte[] IDigitalId.ExternalSignHash(byte[] hash, string hashAlgorithm, object? rsaSignaturePadding) => throw new NotImplementedException();
	bool IDigitalId.ExternalVerifyHash(byte[] hash, byte[] signature, string hashAlgorithm, object? rsaSignaturePadding) => throw new NotImplementedException();
}
