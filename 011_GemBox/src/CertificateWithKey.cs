/*
 * Wraps another Certificate and forwards its interface members to it, while lazily building and
 * caching an X509Certificate2 and a private-key algorithm object. GetPrivateKey depends on
 * GetCertificate, because the key wrapper is chosen from the loaded certificate's public-key OID.
 * Equality, hashing and ToString all go through GetCertificate, so they may load the certificate
 * on first use. Dispose makes every later getter throw. It resets the certificate only if the
 * wrapper built it, and it disposes any cached key.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal sealed class CertificateWithKey : Certificate, IEquatable<CertificateWithKey>, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Certificate originalCertificate;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private X509Certificate2 certificate;
	/// <summary>
	/// True when the cached certificate was built here rather than passed in as an
	/// X509Certificate2, and so must be reset on Dispose.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool certificateFromWrapper;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AsymmetricAlgorithm key;

	public CertificateWithKey(Certificate originalCertificate)
	{
		this.originalCertificate = originalCertificate;
	}

	public X509Certificate2 GetCertificate()
	{
		if (this.disposed)
			throw new ObjectDisposedException("CertificateWrapper");

		if (this.certificate == null)
			this.certificate = CreateCertificate(this.originalCertificate.CertificateData(), this.originalCertificate.Password(), this.originalCertificate.StorageFlags(), out this.certificateFromWrapper);

		return this.certificate;
	}

	public AsymmetricAlgorithm GetPrivateKey()
	{
		if (this.disposed)
			throw new ObjectDisposedException("CertificateWrapper");

		// Checked before anything is loaded, so a certificate without a private key returns null
		// without building the certificate.
		if (!this.originalCertificate.HasPrivateKey())
			return null;

		if (this.key == null)
			this.key = CreateAsymmetricAlgorithm(this.originalCertificate, this.GetCertificate());

		return this.key;
	}

	/// <summary>
	/// Compares the underlying X509Certificate2 objects, so it throws ObjectDisposedException if
	/// either side has been disposed.
	/// </summary>
	public bool Equals(CertificateWithKey other) =>
		other != null && this.GetCertificate().Equals(other.GetCertificate());

	public override bool Equals(object obj) =>
		obj is CertificateWithKey certificate ? this.Equals(certificate) : false;

	public override int GetHashCode() => this.GetCertificate().GetHashCode();

	public override string ToString() => this.GetCertificate().ToString();

	public void Dispose()
	{
		if (this.disposed)
			return;

		// Set first so that a repeated call returns at once and later getters throw.
		this.disposed = true;

		if (this.certificate != null)
		{
			if (this.certificateFromWrapper)
				this.certificate.Reset();

			this.certificate = null;
		}

		if (this.key != null)
		{
			this.key.Dispose();
			this.key = null;
		}
	}

	private static X509Certificate2 CreateCertificate(object data, object password, X509KeyStorageFlags flags, out bool certificateFromWrapper)
	{
		// Starts as true, and only the X509Certificate2 case clears it, because that certificate
		// was passed in ready-made.
		certificateFromWrapper = true;

		switch (data)
		{
			case X509Certificate2 cert:
				certificateFromWrapper = false;
				return cert;
			case CspParameters csp:
				return CryptoHelpers.Instance.CreateCertificate(csp);
			case byte[] bytes:
				// A char[] password is copied into a SecureString that is disposed after loading.
				// A null password loads without one, and any other password type yields null.
				switch (password)
				{
					case char[] chars:
						using (var passwordSecureString = new SecureString())
						{
							foreach (var p in chars)
								passwordSecureString.AppendChar(p);

							return new X509Certificate2(bytes, passwordSecureString, flags);
						}
					case string str:
						return new X509Certificate2(bytes, str, flags);
					case SecureString sec:
						return new X509Certificate2(bytes, sec, flags);
					case null:
						return new X509Certificate2(bytes);
					default:
						return null;
				}
			case string path:
				// Handles passwords the same way as the byte-array case, but loads from a file
				// path.
				switch (password)
				{
					case char[] chars:
						using (var passwordSecureString = new SecureString())
						{
							foreach (var p in chars)
								passwordSecureString.AppendChar(p);

							return new X509Certificate2(path, passwordSecureString, flags);
						}
					case string str:
						return new X509Certificate2(path, str, flags);
					case SecureString sec:
						return new X509Certificate2(path, sec, flags);
					case null:
						return new X509Certificate2(path);
					default:
						return null;
				}
			default:
				return null;
		}
	}

	private static AsymmetricAlgorithm CreateAsymmetricAlgorithm(Certificate options, X509Certificate2 certificate)
	{
		// The public-key algorithm OID picks the key wrapper. Any other algorithm yields null, so
		// GetPrivateKey returns null and tries again on the next call.
		switch (certificate.PublicKey.Oid.Value)
		{
			case Oids.Rsa:
				return new ProxyRsa(options, certificate.GetRSAPublicKey());
			case Oids.Dsa:
				return new DsaKeyAlgorithm(options, certificate.GetDSAPublicKey());
			case Oids.ECDsa:
				return new EcdsaKeyAlgorithm(options, certificate.GetECDsaPublicKey());
			default:
				return null;
		}
	}

	/// <summary>
	/// The explicit interface members forward straight to the wrapped certificate.
	/// </summary>
	object Certificate.CertificateData() => this.originalCertificate.CertificateData();

	object Certificate.Password() => this.originalCertificate.Password();

	X509KeyStorageFlags Certificate.StorageFlags() => this.originalCertificate.StorageFlags();

	bool Certificate.HasPrivateKey() => this.originalCertificate.HasPrivateKey();

	bool Certificate.IsCachedKey() => this.originalCertificate.IsCachedKey();

	bool Certificate.ReleaseCachedKey() => this.originalCertificate.ReleaseCachedKey();

	bool Certificate.ReleaseCachedCertificate() => this.originalCertificate.ReleaseCachedCertificate();

	bool Certificate.IsCachedCertificate() => this.originalCertificate.IsCachedCertificate();

	byte[] Certificate.EncryptData(byte[] data, string rsaEncryptionPadding, object hashProvider) =>
		this.originalCertificate.EncryptData(data, rsaEncryptionPadding, hashProvider);

	bool Certificate.VerifyData(byte[] data, byte[] signature, string rsaSignaturePadding, object hashProvider) =>
		this.originalCertificate.VerifyData(data, signature, rsaSignaturePadding, hashProvider);
}
