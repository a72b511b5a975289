/*
 * Wraps an ICryptoProvider and turns its certificate source and password into a BouncyCastle key
 * and certificate pair, loaded on the first KeyPair read and then cached. Sources may be an
 * X509Certificate2, CspParameters, raw bytes or a file path, and passwords a char array, string,
 * SecureString or null. CreateSigner chooses between a DigestSigner bound to this wrapper and a
 * plain BouncyCastle signer, and equality, hashing and ToString use the loaded certificate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

internal sealed partial class SignerProvider : ICryptoProvider, IEquatable<SignerProvider> {
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ICryptoProvider _inner;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private KeyValuePair<AsymmetricKeyParameter, X509Certificate>? _keyPair;

	#endregion

	#region Constructors

	private SignerProvider(ICryptoProvider inner) {
		this._inner = inner;
	}

	#endregion

	#region Properties

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public KeyValuePair<AsymmetricKeyParameter, X509Certificate> KeyPair {
		get {
			// The result is cached even when it is an empty default pair, so a load that finds
			// nothing is not retried; an exception leaves the field unset, and the next read tries
			// again.
			if (!this._keyPair.HasValue)
				this._keyPair = LoadKeyPair(this._inner.GetCertificate(), this._inner.GetPrivateKey(), this._inner.GetKeyStorageFlags());
			return this._keyPair.GetValueOrDefault();
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// An existing SignerProvider is returned as is, so wrappers do not nest and its cached pair is
	/// reused.
	/// </summary>
	public static SignerProvider Wrap(ICryptoProvider provider) {
		SignerProvider signerProvider = provider as SignerProvider;
		if (signerProvider == null)
			return new SignerProvider(provider);
		return signerProvider;
	}

	/// <summary>
	/// For signing, an exportable provider gets a DigestSigner tied to this wrapper; otherwise
	/// SignerUtilities is initialized with the loaded private key.
	/// </summary>
	public ISigner CreateSigner(bool forSigning, AsymmetricKeyParameter publicKey, string hashAlgorithm, object state, string signerAlgorithm) {
		if (forSigning) {
			if (this.IsExportable()) {
				// The loaded certificate's public key wins; the publicKey argument is only a
				// fallback, used on this path alone.
				DigestSigner signer = new DigestSigner(this, this.KeyPair.Value?.GetPublicKey() ?? publicKey, hashAlgorithm, state, signerAlgorithm);
				signer.Init(true, null);
				return signer;
			}
			return SignerUtilities.InitSigner(signerAlgorithm, forSigning, this.KeyPair.Key, null);
		}

		// Verification uses a DigestSigner only when the wrapped provider is persistent; both
		// verification paths take the key from the loaded certificate, so they need one.
		if (this._inner.IsPersistent()) {
			DigestSigner verifier = new DigestSigner(this, this.KeyPair.Value.GetPublicKey(), hashAlgorithm, state, signerAlgorithm);
			verifier.Init(false, null);
			return verifier;
		}
		return SignerUtilities.InitSigner(signerAlgorithm, forSigning, this.KeyPair.Value.GetPublicKey(), null);
	}

	/// <summary>
	/// Only the certificates are compared, so wrappers over different sources with equal
	/// certificates are equal; each call may load both pairs.
	/// </summary>
	public bool Equals(SignerProvider other) {
		if (other != null)
			return this.KeyPair.Value.Equals(other.KeyPair.Value);
		return false;
	}

	public override bool Equals(object obj) {
		SignerProvider other = obj as SignerProvider;
		return other != null && this.Equals(other);
	}

	public override int GetHashCode() {
		return this.KeyPair.Value.GetHashCode();
	}

	public override string ToString() {
		return this.KeyPair.Value.ToString();
	}

	private static KeyValuePair<AsymmetricKeyParameter, X509Certificate> LoadKeyPair(object source, object password, X509KeyStorageFlags flags) {
		X509Certificate2 certificate = source as X509Certificate2;
		// A caller-supplied certificate is converted without Reset, unlike the ones created below,
		// which go through FromTemporaryCertificate.
		if (certificate != null)
			return FromCertificate(certificate);

		CspParameters cspParameters = source as CspParameters;
		if (cspParameters != null) {
			KeyValuePair<AsymmetricKeyParameter, X509Certificate> pair = FromTemporaryCertificate(CryptoProvider.SignaturePadding.GetCertificate(cspParameters));
			// A KeyParameterBase key is swapped for a CspSigner over the same parameters, keeping
			// the certificate.
			if (pair.Key is KeyParameterBase)
				pair = new KeyValuePair<AsymmetricKeyParameter, X509Certificate>(new CspSigner(cspParameters), pair.Value);
			return pair;
		}

		byte[] data = source as byte[];
		if (data != null) {
			char[] chars = password as char[];
			if (chars != null) {
				using (MemoryStream stream = new MemoryStream(data))
					return LoadPkcs12(stream, chars);
			}

			string text = password as string;
			if (text != null) {
				using (MemoryStream stream = new MemoryStream(data))
					return LoadPkcs12(stream, text.ToCharArray());
			}

			SecureString secureText = password as SecureString;
			if (secureText != null)
				return FromTemporaryCertificate(new X509Certificate2(data, secureText, flags & ~X509KeyStorageFlags.Exportable));

			// With no password the data is read as one certificate and the pair's key is null; any
			// other password type gives an empty pair.
			if (password == null) {
				using (MemoryStream stream = new MemoryStream(data))
					return new KeyValuePair<AsymmetricKeyParameter, X509Certificate>(null, ReadCertificate(stream));
			}

			return default(KeyValuePair<AsymmetricKeyParameter, X509Certificate>);
		}

		string path = source as string;
		if (path != null) {
			char[] chars = password as char[];
			if (chars != null)
				return LoadPkcs12(path, chars);

			string text = password as string;
			if (text != null)
				return LoadPkcs12(path, text.ToCharArray());

			SecureString secureText = password as SecureString;
			if (secureText != null)
				return FromTemporaryCertificate(new X509Certificate2(path, secureText, flags & ~X509KeyStorageFlags.Exportable));

			if (password == null)
				return new KeyValuePair<AsymmetricKeyParameter, X509Certificate>(null, ReadCertificate(path));

			return default(KeyValuePair<AsymmetricKeyParameter, X509Certificate>);
		}

		// A source of none of the four types, including null, also gives an empty pair.
		return default(KeyValuePair<AsymmetricKeyParameter, X509Certificate>);
	}

	private static KeyValuePair<AsymmetricKeyParameter, X509Certificate> FromTemporaryCertificate(X509Certificate2 certificate) {
		// Reset runs in finally, whether FromCertificate returns or throws.
		try {
			return FromCertificate(certificate);
		} finally {
			certificate.Reset();
		}
	}

	private static KeyValuePair<AsymmetricKeyParameter, X509Certificate> LoadPkcs12(Stream stream, char[] password) {
		Pkcs12Store store = new Pkcs12StoreBuilder().Build();
		store.Load(stream, password);
		// Returns the first alias, in the store's enumeration order, that has both a key and a
		// certificate; otherwise an empty pair.
		foreach (string alias in store.Aliases) {
			AsymmetricKeyParameter key = store.GetKey(alias)?.Key;
			X509Certificate certificate = store.GetCertificate(alias)?.Certificate;
			if (key != null && certificate != null)
				return new KeyValuePair<AsymmetricKeyParameter, X509Certificate>(key, certificate);
		}
		return default(KeyValuePair<AsymmetricKeyParameter, X509Certificate>);
	}

	private static KeyValuePair<AsymmetricKeyParameter, X509Certificate> LoadPkcs12(string path, char[] password) {
		using (FileStream stream = File.OpenRead(path)) {
			return LoadPkcs12(stream, password);
		}
	}

	private static X509Certificate ReadCertificate(Stream stream) {
		return new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(stream);
	}

	private static X509Certificate ReadCertificate(string path) {
		using (FileStream stream = File.OpenRead(path)) {
			return ReadCertificate(stream);
		}
	}

	object ICryptoProvider.GetCertificate() {
		return this._inner.GetCertificate();
	}

	object ICryptoProvider.GetPrivateKey() {
		return this._inner.GetPrivateKey();
	}

	X509KeyStorageFlags ICryptoProvider.GetKeyStorageFlags() {
		return this._inner.GetKeyStorageFlags();
	}

	/// <summary>
	/// The loaded key is checked only when the wrapped provider is not exportable, so this call may
	/// trigger loading.
	/// </summary>
	public bool IsExportable() {
		if (!this._inner.IsExportable())
			return this.KeyPair.Key is KeyParameterBase;
		return true;
	}

	bool ICryptoProvider.IsPersistent() {
		return this._inner.IsPersistent();
	}

	bool ICryptoProvider.IsMachineKeySet() {
		return this._inner.IsMachineKeySet();
	}

	bool ICryptoProvider.IsUserKeySet() {
		return this._inner.IsUserKeySet();
	}

	bool ICryptoProvider.IsAccessible() {
		return this._inner.IsAccessible();
	}

	/// <summary>
	/// An exportable provider encrypts itself; otherwise a loaded KeyParameterBase key transforms
	/// the data, and any other key, or none, falls back to the wrapped provider.
	/// </summary>
	byte[] ICryptoProvider.Encrypt(byte[] data, string algorithm, object state) {
		if (this._inner.IsExportable())
			return this._inner.Encrypt(data, algorithm, state);

		KeyParameterBase key = this.KeyPair.Key as KeyParameterBase;
		if (key != null)
			return key.Transform(data, algorithm, state);

		return this._inner.Encrypt(data, algorithm, state);
	}

	bool ICryptoProvider.VerifySignature(byte[] data, byte[] signature, string algorithm, object state) {
		return this._inner.VerifySignature(data, signature, algorithm, state);
	}

	#endregion
}
