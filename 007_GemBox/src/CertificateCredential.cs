/*
 * Wraps a certificate, given either as an X509Certificate2 or as raw bytes with a password, behind
 * ICertificateSource. Each constructor stores the certificate and key parameters, passes the
 * instance to HashAlgorithmSet.Default.__n633faecd7e3038c6f5e1a1e1, throws unless the returned
 * session reports enabled, and builds the KeyHandle from the session mode. Most interface members
 * return fixed values, and Encrypt and Verify throw NotSupportedException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;

internal sealed class CertificateCredential : ICertificateSource
{
    private object _certificateValue;
    private readonly object _privateKeyParameters;
    private readonly X509KeyStorageFlags _keyStorageFlags;
    private readonly bool _isPkcs11;
    private KeyHandle _key;

    /// <summary>
    /// A null certificate is rejected first. The fields are assigned before the session call, so
    /// the instance passed to it already carries the certificate and key parameters.
    /// </summary>
    private CertificateCredential(object certificate, object privateKeyParameters)
    {
        if (certificate == null)
            throw new InvalidOperationException(StringPool.GetString(-1530335016));

        _certificateValue = certificate;
        _privateKeyParameters = privateKeyParameters;

        var session = HashAlgorithmSet.Default.__n633faecd7e3038c6f5e1a1e1(this);

        if (!session.GetEnabled())
            throw new InvalidOperationException(StringPool.GetString(-1530334991));

        _isPkcs11 = true;

        _key = new KeyHandle(session.GetMode());
    }

    /// <summary>
    /// Runs the private constructor with the same arguments first, then repeats its assignments,
    /// the session check and the KeyHandle creation, so the second KeyHandle replaces the first.
    /// </summary>
    internal CertificateCredential(byte[] rawData, string password)
        : this((object)rawData, (object)password)
    {
        _certificateValue = rawData;
        _privateKeyParameters = password;
        _keyStorageFlags = X509KeyStorageFlags.DefaultKeySet;

        var session = HashAlgorithmSet.Default.__n633faecd7e3038c6f5e1a1e1(this);

        if (!session.GetEnabled())
            throw new InvalidOperationException(StringPool.GetString(-1530334991));

        _isPkcs11 = true;

        _key = new KeyHandle(session.GetMode());
    }

    internal CertificateCredential(X509Certificate2 certificate)
        : this((object)certificate, (object)null)
    {
    }

    internal KeyHandle Key
    {
        get
        {
            return _key;
        }
        [param: DisallowNull]
        set
        {
            // The key can be set only once: setting it throws while a key is held, otherwise it
            // stores the non-null value and replaces the certificate value with value.blp().
            if (_key != null)
            {
                throw new InvalidOperationException(StringPool.GetString(-1530334920));
            }

            Guard.ThrowIfNull(value, StringPool.GetString(-1530327292));
            _key = value;
            _certificateValue = value.blp();
        }
    }

    private protected bool IsProtected()
    {
        return false;
    }

    internal string KeyValue => _key?.blq().cgp().Value;

    object ICertificateSource.GetCertificate() => _certificateValue;

    object ICertificateSource.GetPrivateKey() => _privateKeyParameters;

    X509KeyStorageFlags ICertificateSource.GetKeyStorageFlags() => _keyStorageFlags;

    /// <summary>
    /// Both constructor paths set _isPkcs11 to true, so this returns false for any constructed
    /// instance.
    /// </summary>
    bool ICertificateSource.SupportsSigning() => !_isPkcs11;

    bool ICertificateSource.IsExportable() => false;

    bool ICertificateSource.IsEnabled() => IsProtected();

    bool ICertificateSource.IsValid() => false;

    bool ICertificateSource.IsTrusted() => true;

    byte[] ICertificateSource.Encrypt(byte[] data, string provider, object hashAlgorithm)
    {
        throw new NotSupportedException();
    }

    bool ICertificateSource.Verify(byte[] data, byte[] signature, string provider, object hashAlgorithm)
    {
        throw new NotSupportedException();
    }
}
