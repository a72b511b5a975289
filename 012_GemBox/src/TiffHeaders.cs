/*
 * Supplies two fixed four-byte sequences as read-only spans, each built from a new array on every
 * call, plus UTF-8 as the text encoding.
 */
using System;
using System.Text;

internal static class TiffHeaders
{
    public static ReadOnlySpan<byte> LittleEndianTiffHeader()
    {
        return new byte[] { 0x49, 0x49, 0x2A, 0x00 };
    }
    public static ReadOnlySpan<byte> BigEndianTiffHeader()
    {
        return new byte[] { 0x4D, 0x4D, 0x00, 0x2A };
    }
    public static Encoding TextEncoding => Encoding.UTF8;
}
