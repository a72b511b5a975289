/*
 * Adapts any ICertificateSource to BouncyCastle by turning what the source reports into a private
 * key and X.509 certificate pair. The source can report a Windows certificate, CSP parameters,
 * PKCS#12 bytes or a file path, plus a password in one of several forms. The pair is built on
 * first use of KeyPair and cached, and equality, hashing, text and signer creation all read it.
 * Most ICertificateSource members forward to the wrapped source, but SupportsSigning and Encrypt
 * also check the loaded key, so a KeyParameterBase key can sign even when the source itself
 * cannot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal sealed partial class Pkcs12KeyPair : ICertificateSource, IEquatable<Pkcs12KeyPair> {

    /// <summary>
    /// The wrapped source, which supplies every input for the key pair and most of the interface
    /// answers.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ICertificateSource inst;

    /// <summary>
    /// Cache for KeyPair, where null means not loaded yet. A default pair with no key and no
    /// certificate is still a non-null value, so an empty lookup is cached and not retried.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate>? keyPair_ = null;

    private Pkcs12KeyPair(ICertificateSource inst) => this.inst = inst;

    /// <summary>
    /// Reuses an existing wrapper instead of nesting one inside another, so its already loaded key
    /// pair is kept.
    /// </summary>
    public static Pkcs12KeyPair Wrap(ICertificateSource inst) => inst as Pkcs12KeyPair ?? new Pkcs12KeyPair(inst);

    /// <summary>
    /// Reads the certificate, private key and storage flags from the source only on first access.
    /// The assignment inside the cast stores the result in keyPair_ before it is returned.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate> KeyPair =>
        keyPair_ ?? (KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate>) (keyPair_ = GetKeyPair(inst.GetCertificate(), inst.GetPrivateKey(), inst.GetKeyStorageFlags()));

    /// <summary>
    /// For signing, a source that can sign, or a KeyParameterBase key, gets a CertificateSigner;
    /// otherwise BouncyCastle signs directly with the loaded private key. For verifying, an
    /// exportable source gets a CertificateSigner in verify mode, and any other source gets a
    /// BouncyCastle verifier on the certificate's public key.
    /// </summary>
    public Org.BouncyCastle.Crypto.ISigner CreateSigner(bool forSigning, Org.BouncyCastle.Crypto.AsymmetricKeyParameter pubKeyParams, string digest, object param, string algorithm) {
        if (forSigning) {
            if (SupportsSigning()) {
                // The certificate's public key is preferred, and pubKeyParams is used only when no
                // certificate was loaded.
                CertificateSigner signer = new CertificateSigner(this, KeyPair.Value?.GetPublicKey() ?? pubKeyParams, digest, param, algorithm);
                signer.Init(true, null);
                return signer;
            }

            return Org.BouncyCastle.Security.SignerUtilities.InitSigner(algorithm, forSigning, KeyPair.Key, null);
        }

        if (inst.IsExportable()) {
            CertificateSigner verifier = new CertificateSigner(this, KeyPair.Value.GetPublicKey(), digest, param, algorithm);
            verifier.Init(false, null);
            return verifier;
        }
        else {
            return Org.BouncyCastle.Security.SignerUtilities.InitSigner(algorithm, forSigning, KeyPair.Value.GetPublicKey(), null);
        }
    }

    /// <summary>
    /// Equality and hashing depend only on the certificate, so two wrappers over different sources
    /// that hold the same certificate are equal. Both calls force the key pair to load.
    /// </summary>
    public bool Equals(Pkcs12KeyPair other) => other != null ? KeyPair.Value.Equals(other.KeyPair.Value) : false;

    public override bool Equals(object obj) => obj is Pkcs12KeyPair other && Equals(other);

    public override int GetHashCode() => KeyPair.Value.GetHashCode();

    public override string ToString() => KeyPair.Value.ToString();

    /// <summary>
    /// Loads the key pair described by the key source.
    /// </summary>
    /// <param name="privateKey">A certificate, CSP parameters, file bytes or a file path.</param>
    /// <param name="storeKey">The password as characters, string or secure string, or <c>null</c> to load only a certificate.</param>
    /// <param name="storageFlags">Key storage flags used when importing with a secure password.</param>
    /// <returns>Pair with key parameters and certificate or <c>default</c> if there aren't any.</returns>
    private static KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate> GetKeyPair(object privateKey, object storeKey, X509KeyStorageFlags storageFlags) {
        switch (privateKey) {
            case X509Certificate2 pfx:
                return ExtractKeyPair(pfx);

            case CspParameters cspParameters: {
                // Extracts the pair from the certificate returned for these CSP parameters, then
                // resets that certificate. If the extracted key is a KeyParameterBase, it is
                // replaced by a SignatureFormatterCsp over the same CSP parameters, and the
                // certificate is kept.
                KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate> keyPair = GetKeyPairAndReset(CryptoProvider.ManagedProvider.__n95100b5ace9e6f3153f24eb0(cspParameters));
                if (keyPair.Key is KeyParameterBase)
                    keyPair = new KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate>(new SignatureFormatterCsp(cspParameters), keyPair.Value);
                return keyPair;
            }

            // A char[] or string password goes to BouncyCastle's PKCS#12 store. A SecureString
            // goes through X509Certificate2 with the Exportable flag cleared from storageFlags. No
            // password reads a lone certificate and pairs it with a null key. Any other password
            // type yields default.
            case byte[] fileBytes: {
                switch (storeKey) {
                    case char[] fileChars: {
                        using (MemoryStream ms = new MemoryStream(fileBytes))
                            return LoadPkcs12(ms, fileChars);
                    }
                    case string filePassword: {
                        using (MemoryStream ms = new MemoryStream(fileBytes))
                            return LoadPkcs12(ms, filePassword.ToCharArray());
                    }
                    case SecureString fileSecurePassword:
                        return GetKeyPairAndReset(new X509Certificate2(fileBytes, fileSecurePassword, storageFlags & ~X509KeyStorageFlags.Exportable));
                    case null: {
                        using (MemoryStream ms = new MemoryStream(fileBytes))
                            return new KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate>(null, LoadCertificate(ms));
                    }
                }

                return default;
            }

            // Uses the same password handling as for bytes, but reads from the file at filePath.
            case string filePath: {
                switch (storeKey) {
                    case char[] fileChars:
                        return LoadPkcs12(filePath, fileChars);
                    case string filePassword:
                        return LoadPkcs12(filePath, filePassword.ToCharArray());
                    case SecureString fileSecurePassword:
                        return GetKeyPairAndReset(new X509Certificate2(filePath, fileSecurePassword, storageFlags & ~X509KeyStorageFlags.Exportable));
                    case null:
                        return new KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate>(null, LoadCertificate(filePath));
                }

                return default;
            }

            case null:
            default:
                return default;
        }
    }

    /// <summary>
    /// Reset runs in finally, so the temporary certificate is released even when extraction throws,
    /// and only after the pair has been taken from it.
    /// </summary>
    private static KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate> GetKeyPairAndReset(X509Certificate2 pfx) {
        try {
            return ExtractKeyPair(pfx);
        } finally {
            pfx.Reset();
        }
    }

    /// <summary>
    /// Returns the first alias, in the store's enumeration order, that has both a key entry and a
    /// certificate. An alias holding only a certificate, or only a key, is skipped.
    /// </summary>
    private static KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate> LoadPkcs12(Stream fileStream, char[] filePassword) {
        Org.BouncyCastle.Pkcs.Pkcs12Store store = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
        store.Load(fileStream, filePassword);

        foreach (string alias in store.Aliases) {
            Org.BouncyCastle.Crypto.AsymmetricKeyParameter key = store.GetKey(alias)?.Key;
            Org.BouncyCastle.X509.X509Certificate cert = store.GetCertificate(alias)?.Certificate;

            if (key != null && cert != null)
                return new KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate>(key, cert);
        }

        return default; // Not found.
    }

    private static KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate> LoadPkcs12(string filePath, char[] filePassword) {
        using (FileStream fs = File.OpenRead(filePath))
            return LoadPkcs12(fs, filePassword);
    }

    /// <summary>
    /// Parses a single certificate starting at the stream's current position.
    /// </summary>
    private static Org.BouncyCastle.X509.X509Certificate LoadCertificate(Stream fileStream) => new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(fileStream);

    private static Org.BouncyCastle.X509.X509Certificate LoadCertificate(string filePath) {
        using (FileStream fs = File.OpenRead(filePath))
            return LoadCertificate(fs);
    }

    /// <summary>
    /// These members pass straight through to the wrapped source.
    /// </summary>
    object ICertificateSource.GetCertificate() => inst.GetCertificate();

    object ICertificateSource.GetPrivateKey() => inst.GetPrivateKey();

    #pragma warning disable CA1062
    System.Security.Cryptography.X509Certificates.X509KeyStorageFlags ICertificateSource.GetKeyStorageFlags() => inst.GetKeyStorageFlags();
    #pragma warning restore CA1062

    /// <summary>
    /// The source is asked first, and only when it says no is the key pair loaded to check for a
    /// KeyParameterBase key.
    /// </summary>
    [SpecialName]
    public bool SupportsSigning() => inst.SupportsSigning() || KeyPair.Key is KeyParameterBase;

    bool ICertificateSource.SupportsSigning() => SupportsSigning();

    bool ICertificateSource.IsExportable() => inst.IsExportable();

    bool ICertificateSource.IsEnabled() => inst.IsEnabled();

    bool ICertificateSource.IsValid() => inst.IsValid();

    bool ICertificateSource.IsTrusted() => inst.IsTrusted();

    /// <summary>
    /// Follows the same order as SupportsSigning. The source encrypts when it can sign; otherwise a
    /// KeyParameterBase key derives the result; failing both, the source is asked anyway.
    /// </summary>
    byte[] ICertificateSource.Encrypt(byte[] bytes, string signatureAlgorithm, object param) {
        if (inst.SupportsSigning())
            return inst.Encrypt(bytes, signatureAlgorithm, param);

        else if (KeyPair.Key is KeyParameterBase keyParam)
            return keyParam.Derive(bytes, signatureAlgorithm, param);

        else
            return inst.Encrypt(bytes, signatureAlgorithm, param);
    }

    /// <summary>
    /// Unlike Encrypt, verification always stays with the wrapped source.
    /// </summary>
    bool ICertificateSource.Verify(byte[] ourBytes, byte[] bytes, string digestAlgorithm, object paramPss) => inst.Verify(ourBytes, bytes, digestAlgorithm, paramPss);
}
