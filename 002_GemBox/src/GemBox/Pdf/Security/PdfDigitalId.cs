using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GemBox.Pdf.Security
{
	/// <summary>
	/// Represents the object used to identify the author of the signature.
	/// </summary>
	public partial class PdfDigitalId : ICryptoProvider
	{
		/// <summary>
		/// Either a file name, raw bytes, an X509Certificate2 or CspParameters; SetCertificate
		/// replaces it with the certificate's source.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object? _source;

		/// <summary>
		/// Holds the password, or null; it is returned as the private key through ICryptoProvider.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly object? _store;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly X509KeyStorageFlags _storeFlags;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool _isLoaded;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfCertificate? _certificate;

		/// <summary>
		/// Initializes a new instance of <see cref="PdfDigitalId"/> class with <see cref="PdfCertificate"/> parameter. Should be used to build a custom <see cref="PdfDigitalId"/>.
		/// </summary>
		protected PdfDigitalId(PdfCertificate? certificate = null)
		{
			if (certificate != null)
			{
				_certificate = certificate;
				_source = certificate.GetSource();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDigitalId"/> class, using a file and a password.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="fileName"/> is <see langword="null"/>.</exception>
		public PdfDigitalId(string fileName, string password)
			: this(fileName, password, nameof(fileName))
		{
		}

		internal PdfDigitalId(byte[] content, string password)
			: this(content, password, nameof(content))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDigitalId"/> class, using an X509Certificate or CSP parameters.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="source"/> is neither a X509Certificate nor CspParameters instance.</exception>
		public PdfDigitalId(object source)
			: this(CheckSource(source), null, nameof(source))
		{
		}

		private PdfDigitalId(object source, object? password, string paramName, X509KeyStorageFlags storeFlags = X509KeyStorageFlags.DefaultKeySet)
		{
			// LoadProfile reads back these fields through ICryptoProvider, so they must be set
			// before it runs.
			_source = source ?? throw new ArgumentNullException(paramName);
			_store = password;
			_storeFlags = storeFlags;

			// Validate signer's certificate.
			ProfileEntry sinkDigitalId = HashAlgorithmRegistry.CertificateInterop.LoadProfile(this);
			// The signer is rejected before _isLoaded is set, so a failed load never yields a
			// usable object.
			if (!sinkDigitalId.IsEnabled())
				throw new InvalidOperationException("The signer is invalid.");

			// From here on, IsExportable reports false.
			_isLoaded = true;

			CertificateInfo certificate = sinkDigitalId.GetProfile();
			_certificate = new PdfCertificate(certificate);
		}

		/// <summary>
		/// Gets the <see cref="PdfCertificate"/> that contains the public key used to verify a signature.
		/// </summary>
		public PdfCertificate? Certificate
		{
			get => _certificate;

			[param: DisallowNull]
			set
			{
				// The certificate can be set only once, so a constructor that loaded one blocks
				// this setter.
				if (_certificate != null)
					throw new InvalidOperationException("Signer already has a certificate.");

				SetCertificate(value);
			}
		}

		/// <summary>
		/// Sets the <see cref="PdfCertificate"/> that contains the public key used to verify a signature.
		/// </summary>
		/// <param name="value"><see cref="PdfCertificate"/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		protected void SetCertificate(PdfCertificate value)
		{
			Guard.ThrowIfNull(value, nameof(value));

			_certificate = value;
			// The source is kept in step with the certificate, so ICryptoProvider.GetCertificate
			// returns the new one.
			_source = value.GetSource();
		}

		private static object CheckSource(object source)
		{
			// Only X509Certificate2 and CspParameters are accepted; null passes through and is
			// rejected by the constructor.
			if (source is not X509Certificate2 && source is not CspParameters)
				throw new ArgumentException("Source is neither a X509Certificate nor CspParameters instance.", nameof(source));

			return source;
		}

		/// <summary>
		/// Compute the signature over the hash using <paramref name="hashAlgorithm"/>. Implementations of <see cref="PdfDigitalId"/> can override this method if needed.
		/// </summary>
		/// <param name="hash">The hash to be signed.</param>
		/// <param name="hashAlgorithm">The hash algorithm used for signing.</param>
		/// <param name="rsaSignaturePadding">The padding to use for hash signing.</param>
		/// <returns>Returns signed hash.</returns>
		/// <exception cref="NotImplementedException">Thrown if not implemented.</exception>
		protected virtual byte[] SignHash(byte[] hash, PdfHashAlgorithm hashAlgorithm, PdfRSASignaturePadding rsaSignaturePadding)
		{
			throw new NotImplementedException(FormatHelpers.FormatTypeMembers(typeof(PdfDigitalId), new[] { nameof(SignHash) }));
		}

		private PdfRSASignaturePadding? CreateRsaSignaturePadding(object? storeFlags)
		{
			if (storeFlags is PdfRSASignaturePadding result)
				return result;

			// Besides a PdfRSASignaturePadding value, the names "Pkcs1" and "Pss" are accepted;
			// any other non-null value throws.
			switch (storeFlags?.ToString())
			{
				case nameof(PdfRSASignaturePadding.Pkcs1):
					return PdfRSASignaturePadding.Pkcs1;
				case nameof(PdfRSASignaturePadding.Pss):
					return PdfRSASignaturePadding.Pss;
				case null:
					// With no padding given, Pkcs1 is used only when the algorithm value is "rsa";
					// otherwise null means no RSA padding.
					if (Fingerprint == "rsa")
						return PdfRSASignaturePadding.Pkcs1;

					return null;
				default: throw new NotSupportedException($"'{storeFlags}' type is not supported.");
			}
		}

		/// <inheritdoc/>
		public override string ToString() => _certificate?.Subject ?? base.ToString();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual string? Fingerprint => _certificate?.GetHandle().GetAlgorithm().Value;

		#region (Explicit) ICryptoProvider 
		object? ICryptoProvider.GetCertificate()
		{
			return _source;
		}

		object? ICryptoProvider.GetPrivateKey()
		{
			return _store;
		}

		X509KeyStorageFlags ICryptoProvider.GetKeyStorageFlags()
		{
			return _storeFlags;
		}

		bool ICryptoProvider.IsExportable()
		{
			return !_isLoaded;
		}

		bool ICryptoProvider.IsPersistent()
		{
			return false;
		}

		private protected virtual bool IsMachineKeySet() => false;

		bool ICryptoProvider.IsMachineKeySet()
		{
			return IsMachineKeySet();
		}

		internal virtual bool IsSignaturePending2() => false;

		bool ICryptoProvider.IsUserKeySet()
		{
			// This slot carries the pending-signature state, which PdfDelayOrReSignDigitalId
			// overrides.
			return IsSignaturePending2();
		}

		internal virtual bool IsAccessible() => true;

		bool ICryptoProvider.IsAccessible()
		{
			return IsAccessible();
		}

		byte[] ICryptoProvider.Encrypt(byte[] hashAlgorithmOidNameData, string hashAlgorithmName, object? store)
		{
			// Routes to the signing hook, so derived signers decide what bytes come back.
			return ComputeSignature2(hashAlgorithmOidNameData, hashAlgorithmName, store);
		}

		bool ICryptoProvider.VerifySignature(byte[] hashData, byte[] signatureData, string hashAlgorithmOidName, object? store)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
