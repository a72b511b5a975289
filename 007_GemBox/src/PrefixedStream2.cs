/*
 * Wraps a stream so that one given prefix byte comes before the wrapped stream's data; prefixRead
 * flips on the first Read or ReadByte call, after which calls pass straight through.
 */
using System.IO;

internal sealed class PrefixedStream2 : FilterStream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte prefix;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool prefixRead;

    public PrefixedStream2(byte prefix, Stream stream, bool leaveOpen)
        : base(stream, leaveOpen)
    {
        this.prefix = prefix;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (prefixRead)
        {
            return GetBaseStream().Read(buffer, offset, count);
        }
        prefixRead = true;
        buffer[offset] = prefix;
        // With count 10, the prefix fills buffer[offset] and up to 9 bytes come from the base
        // stream, so n base bytes return n+1.
        return 1 + GetBaseStream().Read(buffer, offset + 1, count - 1);
    }

    public override int ReadByte()
    {
        if (prefixRead)
        {
            return GetBaseStream().ReadByte();
        }
        prefixRead = true;
        return prefix;
    }
}
