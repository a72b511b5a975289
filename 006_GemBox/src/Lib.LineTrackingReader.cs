/*
 * Reads a stream one byte at a time with one byte of lookahead. It counts the bytes consumed and
 * tracks the line and column of the byte that Read last returned. The constructor reads the first
 * byte at once, so Peek works before any Read, and SetPeekedByte can replace that lookahead.
 */
using System;
using System.IO;

internal sealed class LineTrackingReader : IStreamReader, IDisposable
{
    private readonly bool keepOriginalStreamOpen;
    private Stream stream;
    private int lastCharCode;
    private long position;
    private int previousCharCode = '\n';
    private int lineNumber = -1;
    private int readLinePosition = -1;

    public LineTrackingReader(Stream stream, bool keepOriginalStreamOpen)
    {
        this.stream = stream;
        this.keepOriginalStreamOpen = keepOriginalStreamOpen;

        this.lastCharCode = stream.ReadByte();
    }

    #region Accessors (5) 

    public Stream GetBaseStream()
    {
        return this.stream;
    }

    public long GetPosition()
    {
        return this.position;
    }

    public void SetPosition(long value)
    {
        throw new NotSupportedException();
    }

    public int GetLineNumber()
    {
        return this.lineNumber;
    }

    public int GetColumn()
    {
        return this.readLinePosition;
    }
    #endregion

    #region Methods (4)

    public int Peek()
    {
        return this.lastCharCode;
    }

    public int Read()
    {
        // At the end of the stream the negative code is returned again on each call, and position,
        // line and column stay unchanged.
        if (lastCharCode < 0)
            return lastCharCode;

        int prevCharCode = this.previousCharCode;
        previousCharCode = lastCharCode;
        lastCharCode = stream.ReadByte();
        if (prevCharCode == '\n' || (prevCharCode == '\r' && previousCharCode != '\n')) {
            lineNumber++;
            readLinePosition = 0;
        }
        position++;
        readLinePosition++;
        return previousCharCode;
    }

    public void SetPeekedByte(int value)
    {
        this.lastCharCode = value;
    }

    public void Dispose()
    {
        if (!this.keepOriginalStreamOpen && this.stream != null)
        {
            this.stream.Dispose();
            this.stream = null;
        }
    }
    #endregion
}
