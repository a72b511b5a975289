/*
 * Extension methods that write and read booleans, byte arrays and UTF-8 strings on a stream. Each
 * array or string is stored as a one-byte length followed by its bytes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

internal static class EcBinaryReader
{
    private static readonly System.Text.Encoding encoding = System.Text.Encoding.UTF8;

    public static void WriteBool(this Stream stream, bool value)
    {
        stream.WriteByte((byte)(value ? 1 : 0));
    }

    public static bool ReadBool(this Stream stream)
    {
        int value = stream.ReadByte();

        if (value == -1)
        {
            throw new EndOfStreamException();
        }

        return value != 0;
    }

    public static void WriteBytes(this Stream stream, byte[] bytes)
    {
        int byteCount = bytes?.Length ?? 0;

        // The single length byte caps data at 255 bytes, and a null array is written the same as
        // an empty one, as a lone zero byte.
        if (byteCount > 255)
        {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1060927801));
        }

        stream.WriteByte((byte)byteCount);

        if (byteCount > 0)
        {
            stream.Write(bytes, 0, byteCount);
        }
    }

    public static byte[]? ReadBytes(this Stream stream)
    {
        int byteCount = stream.ReadByte();

        if (byteCount < 0)
        {
            throw new EndOfStreamException();
        }

        if (byteCount == 0)
        {
            return Array.Empty<byte>();
        }

        var bytes = new byte[byteCount];
        int offset = 0;

        // Stream.Read may return fewer bytes than asked, so this loops until the full count has
        // arrived and treats a zero return as a truncated stream.
        while (offset < byteCount)
        {
            int read = stream.Read(bytes, offset, byteCount - offset);

            if (read <= 0)
            {
                throw new EndOfStreamException();
            }

            offset += read;
        }

        return bytes;
    }

    public static void WriteString(this Stream stream, string? value)
    {
        // The 255 limit applies to the UTF-8 byte count, so 128 two-byte characters (256 bytes)
        // already throw.
        WriteBytes(stream, string.IsNullOrEmpty(value) ? null : encoding.GetBytes(value));
    }

    public static string? ReadString(this Stream stream)
    {
        // A zero length reads back as an empty array, so a string written as null or empty comes
        // back as an empty string.
        return stream.ReadBytes() is byte[] bytes
                ? encoding.GetString(bytes)
                : null;
    }
}
