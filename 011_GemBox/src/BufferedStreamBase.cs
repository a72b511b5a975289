/*
 * Abstract base that pairs a BufferedBase with an underlying Stream: the constructor passes the
 * other arguments to the base unchanged, GetInnerStream returns the stored stream, and buffer
 * creation, table reading and byte writing are left to derived classes.
 */
using System;
using System.Diagnostics;
using System.IO;

internal abstract class BufferedStreamBase : BufferedBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Stream _stream;

    protected BufferedStreamBase(Stream stream, ResourceOptions strings, int count, int bufferSize, FillDirection options = FillDirection.None)
        : base(strings, count, bufferSize, options)
    {
        // The stream is stored as given, with no null check; GetInnerStream returns this same
        // instance.
        _stream = stream;
    }

    public abstract StreamBuffer CreateBuffer();

    public Stream GetInnerStream()
    {
        return _stream;
    }

    public abstract void ReadNomTableData(int count);

    public abstract void WriteBytes(Span<byte> buffer, int index);
}
