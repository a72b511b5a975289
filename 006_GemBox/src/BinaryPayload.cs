/*
 * Holds a byte array and decodes it through DigestChain only on first request, caching the result
 * in decoded. GetText hashes the decoded bytes to a hex string, so it reuses that cached decode.
 */
using System;
using System.Diagnostics;

internal sealed class BinaryPayload
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] data;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ByteSource2 decoded;

    public BinaryPayload(byte[] rawData)
    {
        this.data = rawData ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864744813));
    }

    internal byte[] GetData() => this.data;

    internal ByteSource2 GetDecoded() => this.decoded ?? (this.decoded = DigestChain.Instance.Decode(this.data));

    internal string GetText() => HashCatalog.ComputeHashHex(this.GetDecoded().GetBytes());

    public byte[] CloneData() => (byte[])this.data.Clone();
}
