/*
 * Signs content with the held X.509 certificate as a KeyParameterBase transform. Transform passes
 * the bytes, hash algorithm name and options to SignatureEngine.Sign, and throws
 * NotSupportedException when that call returns null.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal sealed class CertificateSigner : KeyParameterBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly X509Certificate2 certificate;

    internal CertificateSigner(X509Certificate2 certificate)
    {
        this.certificate = certificate;
    }

    public override byte[] Transform(byte[] contents, string hashAlgorithmName, object? options)
    {
        return SignatureEngine.Sign(certificate, contents, hashAlgorithmName, options) ?? throw new NotSupportedException(ResourceStrings.ResolveString(1898329580));
    }
}
