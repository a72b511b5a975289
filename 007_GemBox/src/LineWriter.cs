/*
 * Writes single bytes to a wrapped stream while tracking the last byte and the column on the
 * current line. SetPosition restores the last byte from the stream's content, and Dispose closes
 * the stream unless leaveOpen is set.
 */
using System;
using System.IO;

internal sealed class LineWriter : LineWriterBase, IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Stream stream;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte lastByte = 10;

    /// <summary>
    /// Counts bytes on the current line, the newest included; for "ab\r\n" then "c", it reaches 4
    /// at the LF and resets to 1 at "c".
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int column = -1;

    public LineWriter(Stream stream, bool leaveOpen)
    {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Stream GetBaseStream() { return stream; }
    [System.Runtime.CompilerServices.SpecialName]
    public long GetPosition() { return stream.Position; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPosition(long position) {
        if (position == 0) {
            stream.Position = 0;
            lastByte = 0;
            return;
        }

        stream.Position = position - 1;
        
        // Reading the byte before position also returns the stream to position, so lastByte
        // matches existing content.
        int byteRead = stream.ReadByte();
        lastByte = (byte)(byteRead >= 0 ? byteRead : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetLength() {
        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetColumn() {
        return column;
    }

    public byte GetLastByte() {
        return lastByte;
    }

    public void WriteByte(byte value) {
        // A byte after LF, or after CR when it is not LF itself, starts a new line.
        if (lastByte == 10 || lastByte == 13 && value != 10)
            column = 0;

        lastByte = value;
        stream.WriteByte(value);
        column++;
    }
    public void Dispose() {
        if (!leaveOpen && stream != null) {
            stream.Dispose();
            stream = null;
        }
    }
}
