/*
 * Wraps a CertificateHandle as a CredentialBase. The constructor stores the handle and an identity
 * value taken from it once, and equality and hashing both go through the handle. The handle and a
 * separate cached hash are filled lazily by calls into gvp.bmdf when they are null or zero. The
 * CredentialBase members return fixed answers, and both byte-array operations throw
 * NotSupportedException.
 */
using System;
using System.Security.Cryptography.X509Certificates;

internal sealed class CertificateKeyWrapper : IEquatable<CertificateKeyWrapper>, CredentialBase
{
    private readonly object identity;
    /// <summary>
    /// Not readonly, because GetHandle refills it through gvp.bmdf whenever it is null.
    /// </summary>
    private CertificateHandle handle;
    /// <summary>
    /// Zero means "not yet computed", so if gvp.bmdf returns 0 the call is repeated on every
    /// GetCachedHash.
    /// </summary>
    private int cachedHash;

    internal CertificateKeyWrapper(CertificateHandle certificateHandle)
    {
        this.handle = certificateHandle;
        // The identity is computed once here and never refreshed, even if GetHandle later replaces
        // the handle.
        this.identity = certificateHandle.btpn();
    }

    internal object GetIdentity()
    {
        return this.identity;
    }

    internal CertificateHandle GetHandle()
    {
        if (this.handle == null)
        {
            this.handle = gvp.bmdf.__n0f1cee081b5196135e54d453(this);
        }

        return this.handle;
    }

    internal int GetCachedHash()
    {
        if (this.cachedHash == 0)
        {
            this.cachedHash = gvp.bmdf.__ne2ffb45f85a6faea682d88d8(this);
        }

        return this.cachedHash;
    }

    public bool Equals(CertificateKeyWrapper other)
    {
        // Wrappers are equal when their handles are equal by Equals, not only when they share the
        // same handle instance.
        return other != null && this.GetHandle().Equals(other.GetHandle());
    }

    public override bool Equals(object obj)
    {
        CertificateKeyWrapper other = obj as CertificateKeyWrapper;
        return other != null && this.Equals(other);
    }

    public override int GetHashCode()
    {
        // Uses the handle's own hash rather than GetCachedHash, which keeps it consistent with
        // Equals.
        return this.GetHandle().GetHashCode();
    }

    object CredentialBase.__nb21f7d8a568aa40ca8c11689()
    {
        return this.GetIdentity();
    }

    object CredentialBase.__n9706a9734d10ea977aca04b4()
    {
        return null;
    }

    X509KeyStorageFlags CredentialBase.__n018b5af526076665fb8913ce()
    {
        return X509KeyStorageFlags.DefaultKeySet;
    }

    bool CredentialBase.__n8e6ca1f1687f575c569452a1()
    {
        return false;
    }

    bool CredentialBase.__n6603d1eaaccbf68f85751639()
    {
        return false;
    }

    bool CredentialBase.__ndee332024e98609c15a5f581()
    {
        return false;
    }

    bool CredentialBase.__n53133668022bc0c839fd1c52()
    {
        return false;
    }

    bool CredentialBase.__n48bb8cc54dec208a587d0f63()
    {
        return true;
    }

    byte[] CredentialBase.__nbe2934d78ffe1d2921d364ac(byte[] data, string algorithm, object parameters)
    {
        // Both byte-array operations reject every call, whatever the data, algorithm or
        // parameters.
        throw new NotSupportedException();
    }

    bool CredentialBase.__n562dce43e325c429cad1d396(byte[] data, byte[] signature, string algorithm, object parameters)
    {
        throw new NotSupportedException();
    }
}
