/*
 * Wraps a base stream so the first read returns one stored byte and later reads come from the base
 * stream. The firstRead flag switches from the prefix path to plain delegation once the byte is
 * handed out.
 */
using System.Diagnostics;
using System.IO;

internal sealed class PrefixedByteStream : StreamReaderBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte firstByte;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool firstRead;

    public PrefixedByteStream(byte first, Stream baseStream, bool leaveOpen) : base(baseStream, leaveOpen) {
        firstByte = first;
    }

    public override int Read(byte[] buffer, int offset, int count) {
        if (firstRead)
            return cdzb().Read(buffer, offset, count);

        firstRead = true;
        // The prefix goes in before any base read, so the returned total is one more than the base
        // stream delivered for the remaining count - 1 bytes.
        buffer[offset] = firstByte;

        return 1 + cdzb().Read(buffer, offset + 1, count - 1);
    }

    public override int ReadByte() {
        if (firstRead)
            return cdzb().ReadByte();

        firstRead = true;
        return firstByte;
    }
}
