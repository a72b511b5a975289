/*
 * Holds a certificate source (raw bytes or a path string) with an optional password, and exposes
 * them through getters. It answers the signing-option queries with fixed values and throws
 * NotSupportedException from every setter, from the signing call and from Verify, so this type
 * only carries credentials and cannot sign or verify itself.
 */
using System;
using System.Security.Cryptography.X509Certificates;

internal sealed class CertificateCredentials : Certificate
{
    /// <summary>
    /// Typed as object because it stores either the byte[] or the string path passed to the
    /// constructor.
    /// </summary>
    private readonly object source;
    private readonly object password;
    /// <summary>
    /// No constructor assigns this, so GetKeyStorageFlags always returns the default value, zero.
    /// </summary>
    private readonly X509KeyStorageFlags keyStorageFlags;

    public CertificateCredentials(byte[] data)
    {
        source = data;
    }

    public CertificateCredentials(byte[] data, string password)
    {
        source = data;
        this.password = password;
    }

    public CertificateCredentials(string path)
    {
        source = path;
    }

    public CertificateCredentials(string path, string password)
    {
        source = path;
        this.password = password;
    }

    public object GetSource()
    {
        return source;
    }

    public object GetPassword()
    {
        return password;
    }

    public X509KeyStorageFlags GetKeyStorageFlags()
    {
        return keyStorageFlags;
    }

    public bool RequiresEncoding()
    {
        return false;
    }

    public void SetRequiresEncoding(bool value)
    {
        throw new NotSupportedException();
    }

    public bool Randomized()
    {
        return false;
    }

    public void SetRandomized(bool value)
    {
        throw new NotSupportedException();
    }

    public bool PreHashed()
    {
        return false;
    }

    public void __nb9adbe91a079b820ffafe5d6(bool value)
    {
        throw new NotSupportedException();
    }

    public bool DerEncoded()
    {
        return false;
    }

    public void __n7eccd23b0bee842352f473ef(bool value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// This is the only option reported as true, so DigestSigner hashes the input with a real
    /// digest rather than NullDigest.
    /// </summary>
    public bool UsesDigest()
    {
        return true;
    }

    public void __n2ff58f15219bcf78b5eeff7e(bool value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Signing is unsupported here, so a DigestSigner built on this type fails in
    /// GenerateSignature.
    /// </summary>
    public byte[] __neefcce62f8a59543d607b55e(byte[] hash, string digestName, object parameters)
    {
        throw new NotSupportedException();
    }

    public bool Verify(byte[] hash, byte[] signature, string digestName, object parameters)
    {
        throw new NotSupportedException();
    }
}
