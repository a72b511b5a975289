using System;
using System.Buffers;
using System.IO;

internal static class StreamExtensions2
{
    public static void WriteBytes(this Stream stream, Span<byte> buffer, int offset, int count) => stream.WriteBytes(buffer.Slice(offset, count));

    public static int ReadBytes(this Stream stream, Span<byte> buffer, int offset, int count) => stream.ReadBytes(buffer.Slice(offset, count));

    /// <summary>
    /// Zero or negative counts do nothing. On non-seekable streams it reads and discards bytes and
    /// stops early at end of stream, so fewer than count bytes may be skipped.
    /// </summary>
    public static void Skip(this Stream stream, int count)
    {
        if (count < 1)
            return;
        if (stream.CanSeek)
        {
            stream.Seek(count, SeekOrigin.Current);
        }
        else
        {
            // Rent may return a larger array; reads are always capped at count, so the extra length is
            // never used.
            byte[] buffer = ArrayPool<byte>.Shared.Rent(count);
            try
            {
                while (count > 0)
                {
                    int read = stream.Read(buffer, 0, count);
                    if (read != 0)
                        count -= read;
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
    public static int ReadBytes(this Stream stream, Span<byte> destination)
    {
        byte[] buffer = ArrayPool<byte>.Shared.Rent(destination.Length);
        try
        {
            int length = stream.Read(buffer, 0, destination.Length);
            // The unsigned cast also rejects a negative count returned by a faulty stream.
            if ((uint) length > (uint) destination.Length)
                throw new IOException(ResourceStrings.GetString(-1865260661));
            new Span<byte>(buffer, 0, length).CopyTo(destination);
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
    public static void WriteBytes(this Stream stream, ReadOnlySpan<byte> source)
    {
        byte[] buffer = ArrayPool<byte>.Shared.Rent(source.Length);
        try
        {
            source.CopyTo((Span<byte>) buffer);
            stream.Write(buffer, 0, source.Length);
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }
}
