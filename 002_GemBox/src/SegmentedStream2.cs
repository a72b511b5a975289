/// <summary>
/// Presents a list of (start position, length) segments of an underlying stream as one continuous
/// read-only stream. It seeks to each segment's start in turn and reads at most that segment's
/// length.
/// </summary>
internal sealed class SegmentedStream2 : ReadOnlyStream {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.KeyValuePair<long, long>[] segments;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long remaining;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int segmentIndex = -1;
    public SegmentedStream2(System.Collections.Generic.KeyValuePair<long, long>[] segments, System.IO.Stream stream, bool leaveOpen) : base(stream, leaveOpen) {
        this.segments = segments;
    }
    public override int Read(byte[] buffer, int offset, int count) {
        int requested = count;
        while (count > 0) {
            if (remaining <= 0L) {
                if (remaining != 0L) {
                    break;
                }
                if (MoveToNextSegment()) {
                    remaining = -1L;
                    break;
                }
                // A zero-length segment leaves remaining at 0, so the loop advances again.
                // Example: with segments (100, 3) and (500, 2) and a count of 4, three bytes are
                // read at 100 and one at 500, the call returns 4, and one byte remains.
                continue;
            }
            int toRead = (int)System.Math.Min((long)count, remaining);
            int read = aGuJKjyjl4hzmUl4d8().Read(buffer, offset, toRead);
            if (read == 0) {
                remaining = -1L;
                break;
            }
            offset += read;
            count -= read;
            remaining -= read;
        }
        return requested - count;
    }
    public override int ReadByte() {
        while (remaining <= 0L) {
            if (remaining == 0L) {
                if (MoveToNextSegment()) {
                    remaining = -1L;
                    return -1;
                }
            } else {
                return -1;
            }
        }
        int value = aGuJKjyjl4hzmUl4d8().ReadByte();
        if (value < 0) {
            remaining = -1L;
            return -1;
        }
        remaining--;
        return value;
    }
    private bool MoveToNextSegment() {
        segmentIndex++;
        // Returns true when no segment is left, the reverse of a success flag.
        if (segmentIndex == segments.Length) {
            return true;
        }
        System.Collections.Generic.KeyValuePair<long, long> segment = segments[segmentIndex];
        aGuJKjyjl4hzmUl4d8().Position = segment.Key;
        remaining = segment.Value;
        return false;
    }
}
