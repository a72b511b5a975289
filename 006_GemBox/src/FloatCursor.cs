/*
 * Reads and writes single-precision floats in a byte array at a movable offset, four bytes per
 * value. Writes always use little-endian order, while reads use BitConverter and so the machine's
 * byte order. Because this is a struct, a copy advances independently of the original.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

internal struct FloatCursor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int offset;

    internal FloatCursor(byte[] buffer, int offset)
    {
        this.buffer = buffer;
        this.offset = offset;
    }

    public float ReadSingle()
    {
        return BitConverter.ToSingle(buffer, offset);
    }

    public void WriteSingle(float value)
    {
        // Example: 1.0f has bits 0x3F800000 and is stored as bytes 00 00 80 3F.
        var bits = ToBits(value);
        buffer[offset] = (byte)bits;
        buffer[offset + 1] = (byte)(bits >> 8);
        buffer[offset + 2] = (byte)(bits >> 16);
        buffer[offset + 3] = (byte)(bits >> 24);
    }

    public void Advance()
    {
        offset += 4;
    }

    /// <summary>
    /// Prints the value at the offset and its four bytes, highest address first, each as eight
    /// binary digits.
    /// </summary>
    public override string ToString()
    {
        var separator = ResourceStrings.GetString(-1865222804);
        return string.Format(
            CultureInfo.InvariantCulture,
            ResourceStrings.GetString(-1864925323),
            ReadSingle(),
            BinaryFormatting.ToBinaryString(buffer[offset + 3], 8) + separator +
            BinaryFormatting.ToBinaryString(buffer[offset + 2], 8) + separator +
            BinaryFormatting.ToBinaryString(buffer[offset + 1], 8) + separator +
            BinaryFormatting.ToBinaryString(buffer[offset], 8));
    }

    private static int ToBits(float value)
    {
        var bits = default(FloatBits);
        bits.FloatValue = value;
        return bits.IntBits;
    }

    /// <summary>
    /// Overlaying a float and an int at offset 0 reinterprets the float's bits without changing
    /// them.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct FloatBits
    {
        [FieldOffset(0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public float FloatValue;

        [FieldOffset(0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int IntBits;
    }
}
