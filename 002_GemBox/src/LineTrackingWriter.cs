/// <summary>
/// Writes single bytes to a stream while counting them and tracking the zero-based line and
/// one-based column of the last byte written. Dispose closes the stream unless leaveOpen was set.
/// </summary>
internal sealed class LineTrackingWriter : ByteSinkBase, System.IDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.Stream stream;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long bytesWritten;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte lastByte = 10;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int lineIndex = -1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int columnIndex = -1;
    public LineTrackingWriter(System.IO.Stream stream, bool leaveOpen) {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
    }
    public System.IO.Stream BaseStream {
        get {
            return stream;
        }
    }
    public long BytesWritten {
        get {
            return bytesWritten;
        }
        set {
            throw new System.NotSupportedException();
        }
    }
    public int LineIndex {
        get {
            return lineIndex;
        }
    }
    public int ColumnIndex {
        get {
            return columnIndex;
        }
    }
    public byte GetLastByte() {
        return lastByte;
    }
    public void WriteTrackedByte(byte value) {
        if (lastByte == 10 || lastByte == 13 && value != 10) {
            lineIndex++;
            columnIndex = 0;
        }
        lastByte = value;
        stream.WriteByte(value);
        bytesWritten++;
        columnIndex++;
    }
    public void Dispose() {
        if (!leaveOpen && stream != null) {
            stream.Dispose();
            stream = null;
        }
    }
}
