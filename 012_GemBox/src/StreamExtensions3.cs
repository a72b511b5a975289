/*
 * Writes small values to a stream and reads them back in a compact form: a boolean as one byte,
 * and byte arrays and UTF-8 strings as one length byte followed by the data.
 */
using System;
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Text;

internal static class StreamExtensions3
{
    private static readonly Encoding utf8Encoding = Encoding.UTF8;

    public static void WriteBoolean(this Stream stream, bool value)
    {
        stream.WriteByte(value ? (byte)1 : (byte)0);
    }

    public static bool ReadBoolean(this Stream stream)
    {
        // Any nonzero byte reads as true. End of stream throws instead of returning a value.
        var c = stream.ReadByte();
        return c == -1
            ? throw new EndOfStreamException()
            : c != 0;
    }

    public static void WriteBytes(this Stream stream, byte[] value)
    {
        // Null and empty both write a length of 0. More than 255 bytes throws before anything is
        // written.
        var count = value is null ? 0 : value.Length;
        if (count > byte.MaxValue)
            throw new ArgumentOutOfRangeException(StringResources.GetString(1104236301));

        stream.WriteByte((byte)count);
        if (count > 0)
            stream.Write(value, 0, count);
    }

    public static byte[] ReadBytes(this Stream stream)
    {
        var count = stream.ReadByte();
        if (count < 0)
            throw new EndOfStreamException();

        if (count == 0)
            return Array.Empty<byte>();

        var array = new byte[count];
        // Stream.Read may return fewer bytes than asked for, so read until the array is full.
        stream.ReadExactly(array, 0, array.Length);
        return array;
    }

    public static void WriteString(this Stream stream, string? value)
    {
        // The limit counts UTF-8 bytes, not characters: 200 two-byte characters make 400 bytes and
        // throw.
        WriteBytes(stream, string.IsNullOrEmpty(value) ? null : utf8Encoding.GetBytes(value));
    }

    public static string? ReadString(this Stream stream)
    {
        // ReadBytes returns an empty array for length 0, so a null string comes back as an empty
        // string.
        var array = ReadBytes(stream);
        return array is null ? null : utf8Encoding.GetString(array);
    }
}
