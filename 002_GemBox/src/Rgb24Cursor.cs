/*
 * Reads and writes packed 24-bit pixels in a byte array, three bytes per pixel, and moves one
 * pixel at a time. The offset must keep offset + 2 inside the buffer.
 */
using System.Globalization;

internal struct Rgb24Cursor : IBitCursor
{
    private readonly byte[] buffer;
    private int offset;

    internal Rgb24Cursor(byte[] buffer, int offset = 0)
    {
        this.buffer = buffer;
        this.offset = offset;
    }

    public int GetPixel()
    {
        // The first byte becomes the high byte: bytes 0x12, 0x34, 0x56 read as 0x123456, and
        // SetPixel writes them back in that order.
        return buffer[offset] << 16 | buffer[offset + 1] << 8 | buffer[offset + 2];
    }

    public void SetPixel(int value)
    {
        buffer[offset] = (byte)(value >> 16);
        buffer[offset + 1] = (byte)(value >> 8);
        buffer[offset + 2] = (byte)value;
    }

    public void Advance()
    {
        offset += 3;
    }

    public void Retreat()
    {
        offset -= 3;
    }

    public override string ToString()
    {
        // The binary dump lists the bytes from last to first.
        return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898293742), GetPixel(), BinaryFormat.ToBinaryString(buffer[offset + 2], 8) + ResourceStrings.ResolveString(1898377685) + BinaryFormat.ToBinaryString(buffer[offset + 1], 8) + ResourceStrings.ResolveString(1898377685) + BinaryFormat.ToBinaryString(buffer[offset], 8));
    }
}
