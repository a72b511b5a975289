/*
 * Holds raw bytes and decodes them through CmsEngine the first time they are requested, caching
 * the decoded ByteSource after that; GetText hashes the decoded bytes into a string.
 */
using System;

internal sealed class DocumentSource
{
    private readonly byte[] bytes;
    private ByteSource document;

    public DocumentSource(byte[] bytes)
    {
        this.bytes = bytes ?? throw new ArgumentNullException(StringTable.GetString(-1061140575));
    }

    internal byte[] GetBytes()
    {
        return bytes;
    }

    internal ByteSource GetDocument()
    {
        if (document == null)
        {
            document = CmsEngine.Instance.Decode(bytes);
        }
        return document;
    }

    internal string GetText()
    {
        return DigestAlgorithm2.ComputeHashString(GetDocument().GetBytes());
    }

    /// <summary>
    /// Unlike GetBytes, this returns a clone, so callers can change it without touching the held
    /// array.
    /// </summary>
    public byte[] CopyBytes()
    {
        return (byte[])bytes.Clone();
    }
}
