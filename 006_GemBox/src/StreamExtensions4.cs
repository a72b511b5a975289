using System;
using System.Text;

/// <summary>
/// Stream helpers that store byte arrays and strings with a one-byte length prefix.
/// </summary>
internal static class StreamExtensions4
{
    private static readonly Encoding encoding = Encoding.UTF8;

    public static void WriteBool(this System.IO.Stream a, bool b)
    {
        a.WriteByte((b != false) ? ((byte) 1) : ((byte) 0));
    }



    public static bool ReadBool(this System.IO.Stream a)
    {
        // Any nonzero byte reads as true.
        int b = a.ReadByte();

        if (b == -1)
        {
            throw new System.IO.EndOfStreamException();
        }
        else if (b == 0)
        {
            return false;
        }

        return true;
    }

    public static void WriteByteArray(this System.IO.Stream a, byte[] b)
    {
        int c = ((b != null) ? b.Length : 0);

        // The prefix is a single byte, so at most 255 bytes can be stored; a null array is written
        // as length zero.
        if (c > 255)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865049021));
        }

        a.WriteByte(((byte) c));

        if (c > 0)
        {
            a.Write(b, 0, c);

        }
    }

    public static byte[] ReadByteArray(this System.IO.Stream a)
    {
        int b = a.ReadByte();

        if (b < 0)
        {
            throw new System.IO.EndOfStreamException();
        }
        else if (b == 0)
        {
            return Array.Empty<byte>();
        }

        var c = new byte[b];
        int d = 0;

        while (d < c.Length)
        {
            int e = a.Read(c, d, c.Length - d);

            if (e <= 0)
            {
                throw new System.IO.EndOfStreamException();
            }

            d += e;
        }

        return c;
    }

    public static void WriteString(this System.IO.Stream a, string b)
    {
        // Null and empty strings both become length zero and read back as empty strings, never as
        // null.
        a.WriteByteArray(string.IsNullOrEmpty(b) ? null : encoding.GetBytes(b));
    }

    public static string ReadString(this System.IO.Stream a)
    {
        byte[] b = a.ReadByteArray();

        if (b != null)
        {
            return encoding.GetString(b);

        }

        return null;
    }



}
