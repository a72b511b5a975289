/*
 * Reads and writes a half-precision value at a moving offset in a byte array, and formats it
 * together with its two bytes in binary.
 */
using System;
using System.Globalization;

internal struct HalfCursor
{
    readonly byte[] byteArray;

    int position;

    internal HalfCursor(byte[] byteArray, int position)
    {
        this.byteArray = byteArray;
        this.position = position;
    }

    public Half ReadHalf() => BitConverter.ToHalf(byteArray, position);

    public void WriteHalf(Half value) => _ = BitConverter.TryWriteBytes(new Span<byte>(byteArray, position, 2), value);

    /// <summary>
    /// Steps 4 bytes although only 2 are read or written, so values sit in the first two bytes of
    /// each 4-byte slot: positions 0, 4, 8.
    /// </summary>
    public void Advance() => position += 4;

    public override string ToString()
        => string.Format(
            CultureInfo.InvariantCulture,
            ResourceStrings.ResolveString(1898293742),
            ReadHalf(),
            BinaryFormat.ToBinaryString(byteArray[position + 1], 8) + ResourceStrings.ResolveString(1898377685) + BinaryFormat.ToBinaryString(byteArray[position], 8));
}
