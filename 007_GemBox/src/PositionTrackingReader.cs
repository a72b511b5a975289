using GemBox.Email.Mime;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
internal sealed class PositionTrackingReader: CharSourceBase, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Stream stream;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int nextByte;

    /// <summary>
    /// Starting as a line feed makes the first Read begin line 0 at column 1.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int currentByte = '\n';

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long position;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int lineNumber = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int columnNumber = -1;

    public PositionTrackingReader(Stream stream, bool leaveOpen)
    {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
        nextByte = this.stream.ReadByte();
    }

    public Stream BaseStream
    {
        get
        {
            return stream;
        }
    }

    public long Position
    {
        get
        {
            return position;
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public int LineNumber
    {
        get
        {
            return lineNumber;
        }
    }

    public int ColumnNumber
    {
        get
        {
            return columnNumber;
        }
    }

    public int __n10692b3ba72f200dcded9057()
    {
        return nextByte;
    }

    /// <summary>
    /// Line breaks are detected on the value being left behind. A CR followed by LF counts once, at
    /// the LF, so CR, LF and CRLF each advance the line by one. For example, "a\r\nb" puts 'a' on
    /// line 0 and 'b' on line 1, column 1.
    /// </summary>
    public int Read()
    {
        // At end of input, the negative look-ahead value is returned, and position and line stay
        // unchanged.
        if (nextByte >= 0)
        {
            var value = currentByte;
            currentByte = nextByte;
            nextByte = stream.ReadByte();
            if ((value == '\n') || ((value == '\r') && (currentByte != '\n')))
            {
                ++lineNumber;
                columnNumber = 0;
            }
            ++position;
            columnNumber++;
            return currentByte;
        }
        return nextByte;
    }

    /// <summary>
    /// Replacing the look-ahead value changes what the next Read returns and whether it treats the
    /// input as ended.
    /// </summary>
    public void SetPeekByte(int value)
    {
        nextByte = value;
    }

    public new void Dispose()
    {
        if (!leaveOpen && (stream != null))
        {
            stream.Dispose();
            stream = null;
        }
    }
}
