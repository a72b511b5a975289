/*
 * Read-only stream that returns one prefix byte before the inner stream's content. The flag makes
 * sure the prefix is emitted only once.
 */
using System.Diagnostics;
using System.IO;

internal sealed class PrefixByteStream : ReadOnlyStream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly byte prefix;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool prefixRead;

    public PrefixByteStream(byte a, Stream b, bool c) : base(b, c) => prefix = a;

    public override int Read(byte[] a, int b, int c)
    {
        if (prefixRead)
            return GetInnerStream().Read(a, b, c);

        // A zero-length read returns 0 without using up the prefix.
        if (c == 0)
            return 0;

        prefixRead = true;
        a[b] = prefix;

        // For c = 10, the prefix fills a[b], up to 9 inner bytes follow, and the result is 1 plus
        // the inner count.
        return 1 + GetInnerStream().Read(a, b + 1, c - 1);
    }

    public override int ReadByte()
    {
        if (prefixRead)
            return GetInnerStream().ReadByte();

        prefixRead = true;
        return prefix;
    }
}
