/*
 * Holds a byte payload read from a stream and writes it back framed by a leading byte, a signature
 * and a fixed tail. ReadFrom reads until a zero byte or end of stream and keeps all but the last
 * 256 bytes. ReadInto writes the framed form and returns the size that ReadInt32 reports.
 */
using System;
using System.IO;

internal readonly struct PasswordPadding : IStreamReader
{
    private readonly byte[] data;

    public PasswordPadding(byte[] data)
    {
        this.data = data;
    }

    public byte ReadByte()
    {
        return 255;
    }

    public int ReadInt32()
    {
        if (GetData().Length == 0)
        {
            return 0;
        }

        // Nonempty data reports its length plus 269, and empty data reports 0.
        return GetData().Length + 269;
    }

    public byte[] GetData()
    {
        return data;
    }

    public static PasswordPadding ReadFrom(Stream stream, MemoryAllocator allocator)
    {
        byte[] bytes = ReadUntilTerminator(stream, allocator);
        // The last 256 bytes of the run are dropped; for example, 300 bytes read leave a 44-byte
        // payload. If 256 or fewer are read, the payload is empty and no further byte is skipped.
        int length = bytes.Length - 256;
        byte[] content = Array.Empty<byte>();
        if (length > 0)
        {
            content = new byte[length];
            bytes.AsSpan(0, length).CopyTo(content);
            StreamHelper.Skip(stream, 1);
        }

        return new PasswordPadding(content);
    }

    /// <summary>
    /// The buffer must hold the signature length plus the data length plus 258 bytes: one lead
    /// byte, one marker, 255 descending bytes and one zero.
    /// </summary>
    public int ReadInto(Span<byte> buffer)
    {
        int offset = 0;
        buffer[offset++] = 11;
        ReadOnlySpan<byte> signature = Signature.GetBytes();
        signature.CopyTo(buffer.Slice(offset));
        offset += signature.Length;
        MemoryExtensions.CopyTo(GetData(), buffer.Slice(offset));
        offset += GetData().Length;
        buffer[offset++] = 1;
        // Writes 255 down to 1, leaving the trailing zero to the next line.
        for (byte value = 255; value > 0; value--)
        {
            buffer[offset++] = value;
        }

        buffer[offset++] = 0;
        return ReadInt32();
    }

    private static byte[] ReadUntilTerminator(Stream stream, MemoryAllocator allocator)
    {
        using (var writer = new BlockWriter(allocator))
        {
            while (true)
            {
                int value = stream.ReadByte();
                // Stops on a zero byte or on end of stream (-1); the terminating zero is not kept.
                if (value <= 0)
                {
                    return writer.ToArray();
                }

                writer.WriteByte((byte)value);
            }
        }
    }
}
