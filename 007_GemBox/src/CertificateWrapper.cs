using GemBox.Email.Mime;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
internal sealed class CertificateWrapper: ICertificateSource, IEquatable<CertificateWrapper>, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ICertificateSource source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private X509Certificate2 certificate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool ownsCertificate;

    public CertificateWrapper(ICertificateSource item)
    {
        source = item;
    }

    /// <summary>
    /// The certificate is created on first use and cached. Equals, GetHashCode and ToString
    /// therefore also create it, and all of them throw after Dispose.
    /// </summary>
    public X509Certificate2 GetCertificate()
    {
        if (disposed)
            throw new ObjectDisposedException(StringPool.GetString(-1530268056));
        // ownsCertificate records whether this wrapper created the instance. Only then does
        // Dispose reset it.
        if (certificate == null)
            certificate = CreateCertificate(source.GetCertificate(), source.GetPrivateKey(), source.GetKeyStorageFlags(), out ownsCertificate);
        return certificate;
    }

    public AsymmetricAlgorithm GetPrivateKey()
    {
        if (disposed)
            throw new ObjectDisposedException(StringPool.GetString(-1530268038));
        return null;
    }

    public override bool Equals(object obj)
    {
        return (obj is CertificateWrapper other) && Equals(other);
    }

    public bool Equals(CertificateWrapper other)
    {
        return (other != null) && GetCertificate().Equals(other.GetCertificate());
    }

    public override int GetHashCode()
    {
        return GetCertificate().GetHashCode();
    }

    public override string ToString()
    {
        return GetCertificate().ToString();
    }

    public void Dispose()
    {
        if (disposed)
            return;
        disposed = true;
        if (certificate != null)
        {
            if (ownsCertificate)
                certificate.Reset();
            certificate = null;
        }
    }

    private static X509Certificate2 CreateCertificate(object certificateData, object passwordData, X509KeyStorageFlags storageFlags, out bool ownsResult)
    {
        ownsResult = true;
        switch (certificateData)
        {
            case X509Certificate2 x509Certificate:
                // A certificate passed in directly belongs to the caller, so it is not reset on
                // Dispose.
                ownsResult = false;
                return x509Certificate;
            case CspParameters cspParameters:
                return CryptoProvider.ManagedProvider.__n95100b5ace9e6f3153f24eb0(cspParameters);
            case byte[] certBlob:
                switch (passwordData)
                {
                    case char[] passwordArray:
                        {
                            // The char array is copied into a SecureString that is disposed right
                            // after the constructor returns.
                            using (var password = new SecureString())
                            {
                                for (int i = 0; i < passwordArray.Length; ++i)
                                    password.AppendChar(passwordArray[i]);
                                return new X509Certificate2(certBlob, password, storageFlags);
                            }
                        }
                    case string passwordString:
                        return new X509Certificate2(certBlob, passwordString, storageFlags);
                    case SecureString password:
                        return new X509Certificate2(certBlob, password, storageFlags);
                    case null:
                        return new X509Certificate2(certBlob);
                    // An unsupported password type yields null rather than an exception, and so do
                    // unsupported certificate data types.
                    default:
                        return null;
                }
            case string certFileName:
                switch (passwordData)
                {
                    case char[] passwordArray:
                        {
                            using (var password = new SecureString())
                            {
                                for (int i = 0; i < passwordArray.Length; ++i)
                                    password.AppendChar(passwordArray[i]);
                                return new X509Certificate2(certFileName, password, storageFlags);
                            }
                        }
                    case string passwordString:
                        return new X509Certificate2(certFileName, passwordString, storageFlags);
                    case SecureString password:
                        return new X509Certificate2(certFileName, password, storageFlags);
                    case null:
                        return new X509Certificate2(certFileName);
                    default:
                        return null;
                }
            default:
                return null;
        }
    }

    object ICertificateSource.GetCertificate()
    {
        return source.GetCertificate();
    }

    object ICertificateSource.GetPrivateKey()
    {
        return source.GetPrivateKey();
    }

    X509KeyStorageFlags ICertificateSource.GetKeyStorageFlags()
    {
        return source.GetKeyStorageFlags();
    }

    bool ICertificateSource.SupportsSigning()
    {
        return source.SupportsSigning();
    }

    bool ICertificateSource.IsExportable()
    {
        return source.IsExportable();
    }

    bool ICertificateSource.IsEnabled()
    {
        return source.IsEnabled();
    }

    bool ICertificateSource.IsValid()
    {
        return source.IsValid();
    }

    bool ICertificateSource.IsTrusted()
    {
        return source.IsTrusted();
    }

    byte[] ICertificateSource.Encrypt(byte[] data, string hashAlgorithm, object options)
    {
        return source.Encrypt(data, hashAlgorithm, options);
    }

    bool ICertificateSource.Verify(byte[] data, byte[] signature, string hashAlgorithm, object options)
    {
        return source.Verify(data, signature, hashAlgorithm, options);
    }
}
