/*
 * Reads big-endian bytes, signed 16-bit integers and signed 16.16 fixed-point numbers from a span,
 * advancing the position after each read. As a ref struct it cannot be stored on the heap or
 * outlive its span.
 */
using System;
using System.Diagnostics;
internal ref struct SpanReader
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ReadOnlySpan<byte> data;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int position;

    public SpanReader(ReadOnlySpan<byte> data)
    {
        this.data = data;
        SetPosition(0);
    }

    public int GetLength() => data.Length;

    public readonly int GetPosition() => position;

    public void SetPosition(int value) => position = value;

    /// <summary>
    /// The uint cast turns a negative position into a huge value, so it also reports no more data.
    /// </summary>
    public bool HasMore() => (uint)GetPosition() < data.Length;

    public byte ReadByte()
    {
        ref readonly var span = ref data;
        var current = GetPosition();
        SetPosition(current + 1);

        return span[current];
    }

    public int ReadInt16()
    {
        // The first byte is the high one: FF FE gives -2, returned sign-extended as an int.
        var low = data[GetPosition() + 1];
        var high = data[GetPosition()];
        SetPosition(GetPosition() + 2);

        return (short)(high << 8 | low);
    }

    public float ReadFixed16Dot16()
    {
        var byte3 = data[GetPosition() + 3];
        var byte2 = data[GetPosition() + 2];
        var byte1 = data[GetPosition() + 1];
        var byte0 = data[GetPosition()];
        SetPosition(GetPosition() + 4);

        // The integer part is signed and the fraction unsigned: 00 01 80 00 gives 1.5, and FF FF
        // 80 00 gives -1 + 0.5 = -0.5.
        var integerPart = (short)(byte0 << 8 | byte1);
        var fractionPart = (ushort)(byte2 << 8 | byte3) / (float)0x10000;
        return integerPart + fractionPart;
    }
}
