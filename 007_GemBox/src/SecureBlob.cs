/*
 * Holds certificate content, given either as bytes or as a string, together with an optional
 * label, and exposes both only as object. Storage flags stay at DefaultKeySet and the state
 * properties return fixed values. Their setters, as well as Protect and Verify, throw
 * NotSupportedException, so the class carries data and performs no cryptography.
 */
using System;
using System.Security.Cryptography.X509Certificates;

internal sealed class SecureBlob : ICertificateSource
{
    /// <summary>
    /// One object field serves both the byte-array and string constructors, so callers must check
    /// the runtime type of Content.
    /// </summary>
    private readonly object content = null;
    /// <summary>
    /// Label stays null when a constructor without a label is used.
    /// </summary>
    private readonly object label = null;
    private readonly X509KeyStorageFlags storageFlags = X509KeyStorageFlags.DefaultKeySet;

    public SecureBlob(byte[] content) : base()
    {
        this.content = content;
    }

    public SecureBlob(byte[] content, string label) : base()
    {
        this.content = content;
        this.label = label;
    }

    public SecureBlob(string content) : base()
    {
        this.content = content;
    }

    public SecureBlob(string content, string label) : base()
    {
        this.content = content;
        this.label = label;
    }

    public object Content
    {
        get { return this.content; }
    }

    public object Label
    {
        get { return this.label; }
    }

    /// <summary>
    /// Gets the X509 key flags.
    /// </summary>
    /// <value>The X509 key flags.</value>
    public X509KeyStorageFlags StorageFlags
    {
        get { return this.storageFlags; }
    }

    public bool CanSerialize
    {
        get { return false; }
        set { throw new NotSupportedException(); }
    }

    public bool IsSealed
    {
        get { return false; }
        set { throw new NotSupportedException(); }
    }

    public bool IsReadOnlyView
    {
        get { return false; }
        set { throw new NotSupportedException(); }
    }

    public bool IsOpen
    {
        get { return false; }
        set { throw new NotSupportedException(); }
    }

    public bool IsSecure
    {
        get { return true; }
        set { throw new NotSupportedException(); }
    }

    public byte[] Protect(byte[] data, string algorithm, object key)
    {
        throw new NotSupportedException();
    }

    public bool Verify(byte[] data, byte[] signature, string algorithm, object key)
    {
        throw new NotSupportedException();
    }
}
