/*
 * Stream extension methods for a compact binary format. A boolean takes one byte, a byte array
 * takes a one-byte length followed by its bytes, and a string is stored as a UTF-8 byte array.
 * Every read throws EndOfStreamException when the stream ends early.
 */
using System;
using System.Text;

internal static class StreamExtensions4
{
    private static readonly Encoding encoding = Encoding.UTF8;

    public static void WriteBool(this System.IO.Stream stream, bool value)
    {
        stream.WriteByte((value != false) ? ((byte) 1) : ((byte) 0));
    }



    public static bool ReadBool(this System.IO.Stream stream)
    {
        int value = stream.ReadByte();

        if (value == -1)
        {
            throw new System.IO.EndOfStreamException();
        }
        else if (value == 0)
        {
            // Any nonzero byte reads as true, not only the 1 that WriteBool writes.
            return false;
        }

        return true;
    }

    public static void WriteByteArray(this System.IO.Stream stream, byte[] bytes)
    {
        int length = ((bytes != null) ? bytes.Length : 0);

        // The single length byte limits arrays to 255 bytes, and a null array is written like an
        // empty one, as a lone zero byte.
        if (length > 255)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865049021));
        }

        stream.WriteByte(((byte) length));

        if (length > 0)
        {
            stream.Write(bytes, 0, length);

        }
    }

    public static byte[] ReadByteArray(this System.IO.Stream stream)
    {
        int length = stream.ReadByte();

        if (length < 0)
        {
            throw new System.IO.EndOfStreamException();
        }
        else if (length == 0)
        {
            return Array.Empty<byte>();
        }

        var bytes = new byte[length];
        int offset = 0;

        // Stream.Read can return fewer bytes than requested, so the loop repeats until the array
        // is full.
        while (offset < bytes.Length)
        {
            int read = stream.Read(bytes, offset, bytes.Length - offset);

            if (read <= 0)
            {
                throw new System.IO.EndOfStreamException();
            }

            offset += read;
        }

        return bytes;
    }

    public static void WriteString(this System.IO.Stream stream, string text)
    {
        // Null and empty strings both write a zero length, and both read back as an empty string
        // rather than null.
        stream.WriteByteArray(string.IsNullOrEmpty(text) ? null : encoding.GetBytes(text));
    }

    public static string ReadString(this System.IO.Stream stream)
    {
        byte[] bytes = stream.ReadByteArray();

        if (bytes != null)
        {
            return encoding.GetString(bytes);

        }

        return null;
    }



}
