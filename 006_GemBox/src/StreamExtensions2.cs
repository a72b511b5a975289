using System;
using System.Buffers;
using System.IO;

internal static class StreamExtensions2
{
    public static void WriteBytes(this Stream a, Span<byte> b, int c, int d) => a.WriteBytes(b.Slice(c, d));

    public static int ReadBytes(this Stream a, Span<byte> b, int c, int d) => a.ReadBytes(b.Slice(c, d));

    /// <summary>
    /// Zero or negative counts do nothing. On non-seekable streams it reads and discards bytes and
    /// stops early at end of stream, so fewer than b bytes may be skipped.
    /// </summary>
    public static void Skip(this Stream a, int b)
    {
        if (b < 1)
            return;
        if (a.CanSeek)
        {
            a.Seek(b, SeekOrigin.Current);
        }
        else
        {
            // Rent may return a larger array; reads are always capped at b, so the extra length is
            // never used.
            byte[] buffer = ArrayPool<byte>.Shared.Rent(b);
            try
            {
                while (b > 0)
                {
                    int num = a.Read(buffer, 0, b);
                    if (num != 0)
                        b -= num;
                    else
                        break;
                }
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(buffer);
            }
        }
    }

    /// <summary>
    /// Reads once, so fewer bytes than the span length may be returned; 0 means end of stream.
    /// </summary>
    public static int ReadBytes(this Stream a, Span<byte> b)
    {
        byte[] buffer = ArrayPool<byte>.Shared.Rent(b.Length);
        try
        {
            int length = a.Read(buffer, 0, b.Length);
            // The unsigned cast also rejects a negative count returned by a faulty stream.
            if ((uint) length > (uint) b.Length)
                throw new IOException(ResourceStrings.GetString(-1865260661));
            new Span<byte>(buffer, 0, length).CopyTo(b);
            return length;
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }

    /// <summary>
    /// Copies through a pooled array because Stream.Write in .NET Standard 2.0 takes only arrays.
    /// </summary>
    public static void WriteBytes(this Stream a, ReadOnlySpan<byte> b)
    {
        byte[] buffer = ArrayPool<byte>.Shared.Rent(b.Length);
        try
        {
            b.CopyTo((Span<byte>) buffer);
            a.Write(buffer, 0, b.Length);
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }
}
