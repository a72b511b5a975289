/*
 * A lightweight view of the bytes from Start up to, but not including, End inside a shared
 * ByteBuffer. Slicing creates new views over the same buffer.
 */
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
internal struct TextSpan2 {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int Start;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int End;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ByteBuffer Buffer;
    public TextSpan2(int start, int end, ByteBuffer buffer) {
        Start = start;
        End = end;
        Buffer = buffer;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string DebuggerDisplayValue {
        get {
            return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898330932), Start, End, End - Start, Buffer.Data.Length);
        }
    }
    /// <summary>
    /// Keeps the tail: Start 10, End 20 and offset 3 give SliceLength(3, 7), which is the range 13
    /// to 20. Neither slicing method checks bounds against the buffer.
    /// </summary>
    public TextSpan2 Slice(int offset) {
        return SliceLength(offset, End - Start - offset);
    }
    public TextSpan2 SliceLength(int offset, int length) {
        int start = Start + offset;
        return new TextSpan2(start, start + length, Buffer);
    }
    /// <summary>
    /// The segment refers to the same underlying byte array, with the same start and end.
    /// </summary>
    public ByteSegment ToSegment() {
        return new ByteSegment(Start, End, Buffer.Data);
    }
}
