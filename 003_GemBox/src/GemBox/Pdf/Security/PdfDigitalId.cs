using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using GemBox.Cryptography;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Security;

internal class PdfDigitalId : IDigitalId
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private object? source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object? password;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly X509KeyStorageFlags keyStorageFlags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool hasPrivateKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfCertificate? certificate;

	/// <summary>
	/// Gets or sets the certificate that is associated with the digital ID.
	/// </summary>
	public PdfCertificate? Certificate
	{
		get => this.certificate;
		[param: DisallowNull] set
		{
			if (this.certificate != null)
				throw new InvalidOperationException($"The {nameof(PdfDigitalId)}.{nameof(Certificate)} property is already set.");

			this.SetCertificate(value ?? throw new ArgumentNullException(nameof(value)));
		}
	}

	protected void SetCertificate(PdfCertificate value)
	{
		if (value == null)
			throw new ArgumentNullException(nameof(value));

		this.certificate = value;
		this.source = value.Source;
	}

	protected PdfDigitalId(PdfCertificate? certificate = null)
	{
		if (certificate != null)
		{
			this.certificate = certificate;
			this.source = certificate.Source;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfDigitalId"/> class from a certificate file.
	/// </summary>
	/// <param name="fileName">The file name of the certificate file.</param>
	/// <param name="password">The password to be used for accessing certificate data.</param>
	/// <exception cref="ArgumentNullException"><paramref name="fileName"/> is <c>null</c>.</exception>
	/// <exception cref="InvalidOperationException">Digital ID doesn't have a private key.</exception>
	public PdfDigitalId(string fileName, string password)
		: this(fileName, password, nameof(fileName), X509KeyStorageFlags.DefaultKeySet)
	{
	}

	internal PdfDigitalId(byte[] rawData, string? password)
		: this(rawData, password, nameof(rawData), X509KeyStorageFlags.DefaultKeySet)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfDigitalId"/> class from the specified source object.
	/// </summary>
	/// <param name="source">
	/// The source of certificate.
	/// The types that are supported as source objects are <see cref="X509Certificate2"/> or <see cref="CspParameters"/>.
	/// </param>
	/// <exception cref="ArgumentNullException"><paramref name="source"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentException"><paramref name="source"/> is not of supported type.</exception>
	/// <exception cref="InvalidOperationException">Digital ID doesn't have a private key.</exception>
	public PdfDigitalId(object source)
		: this(PdfDigitalId.VerifySource(source), password: null, nameof(source))
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfDigitalId"/> class from the specified source object.
	/// </summary>
	/// <param name="source">
	/// The source of certificate.
	/// The types that are supported as source objects are <see cref="X509Certificate2"/> or <see cref="CspParameters"/>.
	/// </param>
	/// <param name="password">The password to be used for accessing certificate data.</param>
	/// <param name="keyStorageFlags">
	/// A bitwise combination of the enumeration values that control where and how an <see cref="X509Certificate2"/> type imports a certificate.
	/// Default is <see cref="X509KeyStorageFlags.DefaultKeySet"/>.
	/// </param>
	/// <exception cref="ArgumentNullException"><paramref name="source"/> is <c>null</c>.</exception>
	/// <exception cref="CryptographicException"><paramref name="password"/> is incorrect.</exception>
	/// <exception cref="InvalidOperationException">Digital ID doesn't have a private key.</exception>
	private PdfDigitalId(object source, object? password, string sourceParamName, X509KeyStorageFlags keyStorageFlags = X509KeyStorageFlags.DefaultKeySet)
	{
		this.source = source ?? throw new ArgumentNullException(sourceParamName);
		this.password = password;
		this.keyStorageFlags = keyStorageFlags;
		var digitalIdData = PdfCryptoService.Default.GetDigitalIdData(this);

		if (!digitalIdData.HasPrivateKey)
			throw new InvalidOperationException("Digital ID doesn't have a private key.");

		this.hasPrivateKey = true;
		this.certificate = new PdfCertificate(digitalIdData.CertificateData!);
	}

	private static object VerifySource(object source) => source is X509Certificate2 or CspParameters
		? source
		: throw new ArgumentException($"The digital ID source must be an instance of a {typeof(X509Certificate2).FullName} or {typeof(CspParameters).FullName} type.", nameof(source));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected virtual bool GenerateDigestInfoForExternal => false;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal virtual string? KeyType => this.certificate?.Data.PublicKeyType.Value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal virtual bool IsDelaySign => false;

	private protected virtual byte[] SignHash(byte[] hash, string? hashAlgorithm, object? rsaSignaturePadding) =>
		this.SignHash(hash, (hashAlgorithm != null ? PdfName.Create(hashAlgorithm) : PdfName.Empty).GetEnum<PdfHashAlgorithm>() ?? default, this.GetRSASignaturePadding(rsaSignaturePadding));

	protected virtual byte[] SignHash(byte[] hash, PdfHashAlgorithm hashAlgorithm, PdfRSASignaturePadding? rsaSignaturePadding) =>
		throw new NotImplementedException(Messages.DerivedClassMustOverride(typeof(PdfDigitalId), "'SignHash' method"));

	private PdfRSASignaturePadding? GetRSASignaturePadding(object? rsaSignaturePadding)
	{
		if (rsaSignaturePadding is PdfRSASignaturePadding padding)
			return padding;

		return rsaSignaturePadding?.ToString() switch
		{
			"Pkcs1" => PdfRSASignaturePadding.Pkcs1,
#if NETCOREAPP3_0_OR_GREATER
			"Pss" => PdfRSASignaturePadding.Pss,
#endif
			null => this.KeyType == "1.2.840.113549.1.1.1"
				? PdfRSASignaturePadding.Pkcs1
				: null,
			var other => throw new NotSupportedException($"Not supported RSA signature padding '{other}'."),
		};
	}

	/// <summary>
	/// Returns a string that represents the current digital ID.
	/// </summary>
	/// <returns>A string that represents the current digital ID.</returns>
	public override string ToString() => this.certificate?.Subject ?? base.ToString()!;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	object? IDigitalId.Source => this.source;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	object? IDigitalId.Password => this.password;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	X509KeyStorageFlags IDigitalId.KeyStorageFlags => this.keyStorageFlags;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IDigitalId.HasExternalPrivateKey => !this.hasPrivateKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IDigitalId.HasExternalPublicKey => false;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IDigitalId.GenerateDigestInfoForExternal => this.GenerateDigestInfoForExternal;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IDigitalId.IsExternalPrivateKeyForDelaySign => this.IsDelaySign;
	byte[] IDigitalId.ExternalSignHash(byte[] hash, string hashAlgorithm, object? rsaSignaturePadding) => this.SignHash(hash, hashAlgorithm, rsaSignaturePadding);
	bool IDigitalId.ExternalVerifyHash(byte[] hash, byte[] signature, string hashAlgorithm, object? rsaSignaturePadding) => throw new NotImplementedException();
}
