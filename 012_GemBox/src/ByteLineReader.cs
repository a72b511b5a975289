/*
 * Reads a stream one byte at a time with one byte of lookahead, counting the bytes consumed and
 * tracking a line and column for the current byte. The constructor primes the lookahead, Read
 * shifts it into the current byte and refills it, and Peek shows it without consuming. A line
 * break is a "\n", a lone "\r", or a "\r\n" pair, which counts once.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class ByteLineReader : IStreamBuffer, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable CA2213
    private Stream stream;
#pragma warning restore CA2213

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int nextByte;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long position;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int currentByte = '\n';

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int line = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int column = -1;

    public ByteLineReader(Stream stream, bool leaveOpen) : base()
    {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
        nextByte = this.stream.ReadByte();
    }

    public Stream BaseStream() => stream;

    public long GetPosition() => position;

    public void SetPosition(long value) => throw new NotSupportedException();

    public int ReadByte1() => line;

    public int ReadByte2() => column;

    public int Peek() => nextByte;

    public int Read()
    {
        // Once the lookahead is negative (end of stream) it is returned again and again without
        // moving position, line or column.
        if (nextByte < 0)
        {
            return nextByte;
        }

        int previous;
        previous = currentByte;
        currentByte = nextByte;
        nextByte = stream.ReadByte();
        // The line advances on the byte after a '\n', or after a '\r' not followed by '\n'; in
        // "\r\n" the '\n' is read with previous '\r', so the pair advances the line once.
        if (previous == '\n' || (previous == '\r' && currentByte != '\n'))
        {
            line++;
            column = 0;
        }

        position++;
        column++;
        return currentByte;
    }

    /// <summary>
    /// Overwrites the lookahead without reading, so the next Peek or Read yields this value and the
    /// byte that was buffered is dropped; a negative value makes the reader report end of stream.
    /// </summary>
    public void Skip(int value) => nextByte = value;

    public void Dispose()
    {
        // Only a stream the reader owns is disposed, and nulling it makes a second Dispose do
        // nothing.
        if (!leaveOpen && stream != null)
        {
            stream.Dispose();
            stream = null;
        }
    }
}
