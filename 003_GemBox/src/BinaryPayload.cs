/*
 * Wraps a byte array and builds a decoded ByteSource2 from it on first request, caching it for
 * later calls; the digest covers the decoded bytes, not the raw ones.
 */
using System;
using System.Diagnostics;

internal sealed class BinaryPayload
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] bytes;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ByteSource2 decoded;

    public BinaryPayload(byte[] bytes)
    {
        this.bytes = bytes ?? throw new ArgumentNullException(StringTable.GetLabel(-535538295));
    }

    /// <summary>
    /// Returns the stored array itself, so caller edits show up here; CloneBytes gives a copy.
    /// </summary>
    internal byte[] GetRawBytes()
    {
        return this.bytes;
    }

    internal ByteSource2 GetDecoded()
    {
        if (this.decoded == null)
        {
            this.decoded = ByteSourceFactory.Instance.Create(this.bytes);
        }
        return this.decoded;
    }

    internal string GetDigest()
    {
        return DigestHelper.ComputeDigest(this.GetDecoded().GetBytes());
    }

    public byte[] CloneBytes()
    {
        return (byte[])this.bytes.Clone();
    }
}
