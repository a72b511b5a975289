/*
 * Marks the range from start up to end inside a ByteBuffer2. Subslice makes narrower ranges over
 * the same source, and ToSegment hands the bounds and source.Data to a ByteSegment.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Linq;
using System.Globalization;

using System.Runtime.CompilerServices;

using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

internal struct TextSlice
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int start;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int end;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ByteBuffer2 source;

    public TextSlice(int start, int end, ByteBuffer2 source)
    {
        this.start = start;
        this.end = end;
        this.source = source;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string DebuggerDisplayValue
    {
        get => string.Format(CultureInfo.InvariantCulture, StringTable.bvwc(-1060889382), start, end, end - start, source.Data.Length);
    }

    /// <summary>
    /// Keeps everything after from: start 10, end 20 and from 3 give 13 to 20.
    /// </summary>
    public TextSlice Subslice(int from)
    {
        return Subslice(from, end - start - from);
    }

    /// <summary>
    /// from counts from start, and neither bound is checked against end or the data length.
    /// </summary>
    public TextSlice Subslice(int from, int length)
    {
        int index = start + from;
        return new TextSlice(index, index + length, source);
    }

    public ByteSegment ToSegment()
    {
        return new ByteSegment(start, end, source.Data);
    }
}
