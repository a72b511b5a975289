/*
 * Reads bytes one at a time from segments supplied by an ISegmentReader, which takes the remaining
 * count by ref. CanRelease steps one byte: it records the byte with SetEndIndex and adds one to
 * the start index. When a segment with a null Array arrives, it sets the end index to -1 and
 * returns false. Disposal drains whatever bytes are left.
 */
using System;

internal sealed class SegmentReader : DisposableResource
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ISegmentReader source;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ArraySegment<byte> segment;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int position;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int remaining;
    
    public SegmentReader(ISegmentReader parent, int count)
    {
        source = parent;
        remaining = count;

        // Starting at -1 means the first byte read leaves the start index at 0.
        SetStartIndex(-1);

        CanRelease();
    }

    public override bool CanRelease()
    {
        // A byte is never negative, so -1 marks the end. Once the end is marked, every call
        // returns false without touching the source.
        if (GetEndIndex() < 0)
            return false;

        // A default segment has Offset 0 and Count 0, which matches a position of 0, so the first
        // call fetches a segment.
        if (position == segment.Offset + segment.Count)
        {
            segment = source.ReadSegment(ref remaining);
            position = segment.Offset;

            if (segment.Array == null)
            {
                var index = GetStartIndex();
                SetStartIndex(index + 1);
                SetEndIndex(-1);
                return false;
            }
        }

        SetEndIndex(segment.Array[position]);

        var index1 = GetStartIndex();
        SetStartIndex(index1 + 1);

        position++;
        return true;
    }

    protected override void ReleaseResources()
    {
        if (source != null)
        {
            do
            {
            } while (CanRelease());

            // Clearing source makes a second release skip the draining loop.
            source = null;
        }
    }
}
