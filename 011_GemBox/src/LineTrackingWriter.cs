/// <summary>
/// Writes bytes one at a time to a stream while tracking the last byte written and the column
/// within the current line. A line ends after LF, or after a CR that is not followed by LF, so CRLF
/// counts as one break. SeekTo moves the stream and reloads the byte before the new position so
/// tracking carries on from there. Dispose closes the stream unless leaveOpen was set.
/// </summary>
internal sealed class LineTrackingWriter : ITrackedOutput, global::System.IDisposable {
    private readonly bool leaveOpen;
    private global::System.IO.Stream stream;
    /// <summary>
    /// Starts as LF so the first Write treats the output as beginning a new line.
    /// </summary>
    private byte lastByte = 10;
    private int column = -1;

    public LineTrackingWriter(global::System.IO.Stream stream, bool leaveOpen) {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public global::System.IO.Stream GetStream() => stream;

    [global::System.Runtime.CompilerServices.SpecialName]
    public long Position() => stream.Position;

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SeekTo(long position) {
        if (position == 0) {
            stream.Position = 0;
            lastByte = 0;
        }
        else {
            // Reading the byte before position leaves the stream exactly at position, since
            // ReadByte advances by one; at end of stream the -1 result is stored as 0.
            stream.Position = position - 1;
            int v = stream.ReadByte();
            lastByte = (byte)(v >= 0 ? v : 0);
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int DefaultLine() => -1;

    [global::System.Runtime.CompilerServices.SpecialName]
    public int Column() => column;

    public byte LastByte() => lastByte;

    public void Write(byte value) {
        // Column resets to 0 and then increments, so it counts bytes on the current line including
        // this one: writing a, b, LF, c gives columns 1, 2, 3, 1. An LF right after a CR stays on
        // the CR's line.
        if (lastByte == 10 || (lastByte == 13 && value != 10))
            column = 0;
        lastByte = value;
        stream.WriteByte(value);
        column++;
    }

    public void Dispose() {
        // Setting stream to null makes a second Dispose do nothing; with leaveOpen the caller
        // keeps ownership of the stream.
        if (!leaveOpen && stream != null) {
            stream.Dispose();
            stream = null;
        }
    }
}
