/*
 * Reads and writes one 32-bit float at a position in a byte array. Reading and writing do not move
 * the position; Advance steps four bytes. The struct holds its own position, while the buffer
 * array is shared by reference.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

internal struct FloatCursor
{
    private readonly byte[] buffer;
    private int currentPos;

    internal FloatCursor(byte[] buffer, int currentPos)
    {
        this.buffer = buffer;
        this.currentPos = currentPos;
    }

    /// <summary>
    /// Decodes with BitConverter, so the byte order follows the platform.
    /// </summary>
    public float ReadSingle()
    {
        return BitConverter.ToSingle(buffer, currentPos);
    }

    public void WriteSingle(float value)
    {
        // Bytes are written lowest first, starting at currentPos.
        int valueInt = ToInt32Bits(value);
        buffer[currentPos] = (byte)valueInt;
        buffer[currentPos + 1] = (byte)(valueInt >> 8);
        buffer[currentPos + 2] = (byte)(valueInt >> 16);
        buffer[currentPos + 3] = (byte)(valueInt >> 24);
    }

    public void Advance()
    {
        currentPos += 4;
    }

    /// <summary>
    /// Shows the value, then the four bytes as 8-digit binary groups, highest-indexed byte first.
    /// </summary>
    public override string ToString() => string.Format(CultureInfo.InvariantCulture,
        StringTable.GetLabel(-535358404), ReadSingle(),
        BinaryFormatter.ToBinaryPadded(buffer[currentPos + 3], 8) + StringTable.GetLabel(-535676619) +
        BinaryFormatter.ToBinaryPadded(buffer[currentPos + 2], 8) + StringTable.GetLabel(-535676619) +
        BinaryFormatter.ToBinaryPadded(buffer[currentPos + 1], 8) + StringTable.GetLabel(-535676619) +
        BinaryFormatter.ToBinaryPadded(buffer[currentPos], 8));

    private static int ToInt32Bits(float value)
    {
        var union = default(FloatIntUnion);
        union.FloatValue = value;
        return union.IntValue;
    }

    /// <summary>
    /// Both fields share offset 0, so setting FloatValue and reading IntValue returns the raw bits
    /// unchanged.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct FloatIntUnion
    {
        [FieldOffset(0)]
        public float FloatValue;
        [FieldOffset(0)]
        public int IntValue;
    }
}
