/*
 * Reads and writes 4-byte floats at a moving offset in a shared byte array, and Advance steps that
 * offset one float forward.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// As a mutable struct, each copy keeps its own offset, so calling Advance on a copy leaves the
/// original's position unchanged.
/// </summary>
internal struct FloatCursor {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] _buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _offset;

    internal FloatCursor(byte[] o_buffer, int offset) {
        _buffer = o_buffer;
        _offset = offset;
    }

    /// <summary>
    /// Bytes are read in the machine's byte order, and all four bytes from _offset must lie inside
    /// the buffer.
    /// </summary>
    public float ReadFloat() => BitConverter.ToSingle(_buffer, _offset);

    /// <summary>
    /// The Span constructor throws if fewer than four bytes remain after _offset.
    /// </summary>
    public void WriteFloat(float value) => BitConverter.TryWriteBytes(new Span<byte>(_buffer, _offset, 4), value);
	
    public void Advance() => _offset += 4;
	
    /// <summary>
    /// Prints the value, then its bytes from _offset+3 down to _offset, each passed to BitOps2.aokj
    /// with 8.
    /// </summary>
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0} | {1}", ReadFloat(), BitOps2.aokj(_buffer[_offset + 3], 8) + "-" + BitOps2.aokj(_buffer[_offset + 2], 8) + "-" + BitOps2.aokj(_buffer[_offset + 1], 8) + "-" + BitOps2.aokj(_buffer[_offset], 8));
	
    /// <summary>
    /// The overlapping fields reinterpret the float's bits as an int, so 1.0f gives 0x3F800000.
    /// </summary>
    private static int ToFormatColorG(float valueG) {
        FloatBits union = default(FloatBits);
        union.FloatValue = valueG;
        return union.BitsValue;
    }

    [StructLayout(LayoutKind.Explicit)]
    private struct FloatBits {
        [FieldOffsetAttribute(0), DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public float FloatValue;

        [FieldOffsetAttribute(0), DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public int BitsValue;
    }
}
