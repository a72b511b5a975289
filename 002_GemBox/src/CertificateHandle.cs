/*
 * Loads an X509Certificate2 and a key algorithm from a wrapped ICryptoProvider only when they are
 * first requested, and caches both until disposal. GetCertificate2 builds the certificate from the
 * adapter's certificate source, password and storage flags. GetKeyAlgorithm builds a key wrapper
 * from that certificate, but only when the adapter reports the key as exportable. Equality,
 * hashing and ToString all go through GetCertificate2, so calling them loads the certificate and
 * throws once the handle is disposed. Dispose resets the certificate only when this handle
 * constructed it, and always disposes the cached key; the explicit interface members forward
 * straight to the adapter.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

sealed class CertificateHandle : ICryptoProvider, IEquatable<CertificateHandle>, IDisposable {
    #region CertificateHandle

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ICryptoProvider _adapter;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    X509Certificate2 _certificate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Boolean _disposeCertificate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Boolean _isDisposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    AsymmetricAlgorithm _key;

    public CertificateHandle(ICryptoProvider adapter) {
        _adapter = adapter;
    }

    public X509Certificate2 GetCertificate2() {
        if (_isDisposed) {
            throw new ObjectDisposedException(ResourceStrings.ResolveString(1898326892));
        }

        if (_certificate == null) {
            // Runs once per handle; if ReadCertificate returns null because the source or password
            // type is unsupported, the field stays null and the next call tries again.
            _certificate = ReadCertificate(_adapter.GetCertificate(), _adapter.GetPrivateKey(), _adapter.GetKeyStorageFlags(), out _disposeCertificate);
        }

        return _certificate;
    }
    
    public AsymmetricAlgorithm GetKeyAlgorithm() {
        if (_isDisposed) {
            throw new ObjectDisposedException(ResourceStrings.ResolveString(1898326942));
        }

        // This is checked before the cache on every call, so null is returned whenever the adapter
        // reports the key as not exportable.
        if (!_adapter.IsExportable()) {
            return null;
        }

        if (_key == null) {
            // Loads the certificate first if needed; a null result from ReadKey leaves the cache
            // empty, so the next call repeats the lookup.
            _key = ReadKey(_adapter, GetCertificate2());
        }

        return _key;
    }
    
    public bool Equals(CertificateHandle other) {
        // The cast selects the X509Certificate.Equals(X509Certificate) overload, so two handles
        // compare by their loaded certificates rather than by reference; both certificates get
        // loaded.
        return other != null && GetCertificate2().Equals((X509Certificate)other.GetCertificate2());
    }
    
    public override bool Equals(object obj) {
        CertificateHandle certificate = obj as CertificateHandle;
        // Any object that is not a CertificateHandle, including null, compares unequal.
        return certificate != null && Equals(certificate);
    }
    
    public override int GetHashCode() {
        return GetCertificate2().GetHashCode();
    }
    
    public override string ToString() {
        return GetCertificate2().ToString();
    }
    #endregion

    #region Cleanup

    public void Dispose() {
        // A second call returns at once, so disposal runs only once.
        if (_isDisposed) return;
        
        _isDisposed = true;

        if (_certificate != null) {
            if (_disposeCertificate) {
                // Reset runs only on a certificate this handle created; a certificate supplied by
                // the adapter is left for its owner.
                _certificate.Reset();
            }
            // The reference is cleared in both cases so the handle no longer holds the
            // certificate.
            _certificate = null;
        }

        if (_key != null) {
            _key.Dispose();
            _key = null;
        }
    }
    #endregion

    static X509Certificate2 ReadCertificate(object certificateSource, object privateKeyPassword, X509KeyStorageFlags keyStorageFlags, out Boolean disposeCertificate) {
        // Ownership defaults to true; only the case where the source is already an
        // X509Certificate2 clears it.
        disposeCertificate = true;

        switch (certificateSource) {
            case X509Certificate2 certificate:
                // The caller's own instance is returned unchanged and is not reset on Dispose.
                disposeCertificate = false;
                return certificate;
            case CspParameters cspParameters:
                return CryptoProvider.SignaturePadding.__n7f7664cf351474621f54d164(cspParameters);
            case byte[] rawData:
                // The runtime type of the password selects which X509Certificate2 constructor
                // overload is used.
                switch (privateKeyPassword) {
                    case char[] charValue:
                        // The chars are copied one by one into a SecureString; the finally block
                        // disposes it after the constructor has used it, and also when the
                        // constructor throws.
                        var s = new System.Security.SecureString();
                        try {
                            for (int i = 0; i < charValue.Length; i++) {
                                s.AppendChar(charValue[i]);
                            }

                            return new X509Certificate2(rawData, s, keyStorageFlags);
                        }
                        finally {
                            s?.Dispose();
                        }
                    case string stringValue:
                        return new X509Certificate2(rawData, stringValue, keyStorageFlags);
                    case System.Security.SecureString secureStringValue:
                        return new X509Certificate2(rawData, secureStringValue, keyStorageFlags);
                    // A null password loads the data with the constructor that takes no password
                    // or flags.
                    case null:
                        return new X509Certificate2(rawData);
                    default:
                        // Any other password type yields null; GetCertificate2 then returns null
                        // and retries on the next call.
                        return default;
                }
            case string fileName:
                switch (privateKeyPassword) {
                    case char[] charValue:
                        var s = new System.Security.SecureString();
                        try {
                            for (int i = 0; i < charValue.Length; i++) {
                                s.AppendChar(charValue[i]);
                            }

                            return new X509Certificate2(fileName, s, keyStorageFlags);
                        }
                        finally {
                            s?.Dispose();
                        }
                    case string stringValue:
                        return new X509Certificate2(fileName, stringValue, keyStorageFlags);
                    case System.Security.SecureString secureStringValue:
                        return new X509Certificate2(fileName, secureStringValue, keyStorageFlags);
                    case null:
                        return new X509Certificate2(fileName);
                    default:
                        return default;
                }
            // A source of any other type yields null.
            default:
                return default;
        }
    }
    
    static AsymmetricAlgorithm ReadKey(ICryptoProvider certificateInfo, X509Certificate2 certificate) {
        // The public key's algorithm OID selects the wrapper, and each wrapper receives this
        // provider together with the matching public key.
        string oid = certificate.PublicKey.Oid.Value;

        if (oid == ResourceStrings.ResolveString(1898331329))
            return new RsaAdapter(certificateInfo, certificate.GetRSAPublicKey());

        if (oid == ResourceStrings.ResolveString(1898331422))
            return new bnm(certificateInfo, certificate.GetDSAPublicKey());

        if (oid == ResourceStrings.ResolveString(1898331448))
            return new cec(certificateInfo, certificate.GetECDsaPublicKey());

        // An unrecognised OID gives null, which GetKeyAlgorithm passes on to its caller.
        return default;
    }
    
    #region Explicit Implementation
    
    /// <summary>
    /// These members do not check _isDisposed, so they keep forwarding to the adapter after
    /// Dispose.
    /// </summary>
    object ICryptoProvider.GetCertificate() {
        return _adapter.GetCertificate();
    }

    object ICryptoProvider.GetPrivateKey() {
        return _adapter.GetPrivateKey();
    }

    X509KeyStorageFlags ICryptoProvider.GetKeyStorageFlags() {
        return _adapter.GetKeyStorageFlags();
    }

    Boolean ICryptoProvider.IsExportable() {
        return _adapter.IsExportable();
    }

    Boolean ICryptoProvider.IsPersistent() {
        return _adapter.IsPersistent();
    }

    Boolean ICryptoProvider.IsMachineKeySet() {
        return _adapter.IsMachineKeySet();
    }

    Boolean ICryptoProvider.IsUserKeySet() {
        return _adapter.IsUserKeySet();
    }

    Boolean ICryptoProvider.IsAccessible() {
        return _adapter.IsAccessible();
    }

    Byte[] ICryptoProvider.Encrypt(Byte[] data, string name, object parameters) {
        return _adapter.Encrypt(data, name, parameters);
    }

    Boolean ICryptoProvider.VerifySignature(byte[] data, byte[] signature, string name, object parameters) {
        return _adapter.VerifySignature(data, signature, name, parameters);
    }

    #endregion
}
