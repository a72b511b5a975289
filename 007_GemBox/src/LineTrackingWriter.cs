/*
 * A byte-at-a-time writer that passes each byte to an underlying stream while counting the bytes
 * written and tracking the current line and column.
 */
using System;
using System.Diagnostics;

sealed class LineTrackingWriter : LineWriterBase, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.IO.Stream stream;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte lastByte = (byte)'\n';
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long bytesWritten;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int lineCount = -1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int columnCount = -1;

    public LineTrackingWriter(System.IO.Stream stream, bool leaveOpen)
    {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
    }

    public System.IO.Stream GetBaseStream() => stream;
    public long GetPosition() => bytesWritten;
    public void SetPosition(long value) => throw new NotSupportedException();
    public int GetLength() => lineCount;
    public int GetColumn() => columnCount;

    public byte GetLastByte() => lastByte;

    public void WriteByte(byte value)
    {
        // A new line starts after an LF or after a lone CR. The LF of a CR LF pair stays on the
        // CR's line, so the pair counts as one break.
        if (lastByte == '\n' || (lastByte == '\r' && value != '\n'))
        {
            lineCount++;
            columnCount = 0;
        }

        lastByte = value;
        stream.WriteByte(value);
        bytesWritten++;
        columnCount++;
    }

    public void Dispose()
    {
        // The stream is disposed only when this writer owns it. With leaveOpen, the caller keeps
        // it.
        if (!leaveOpen)
        {
            stream?.Dispose();
            stream = null;
        }
    }
}
