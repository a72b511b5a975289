/*
 * These are extension methods that read and write binary integers and strings on a Stream. The
 * integer readers build each value from single ReadByte calls in big- or little-endian order, and
 * the writers emit one shifted byte at a time. The non-UTF-8 string methods map each byte to one
 * char and back. The block reads rest on ReadBlock, which loops until the requested count is
 * filled or the stream ends. A per-thread pool supplies the one-byte buffer used by ReadPooledByte
 * and WritePooledByte.
 */
using System;
using System.IO;
using System.Text;

internal static class StreamExtensions2
{
    /// <summary>
    /// With ThreadStatic, each thread gets its own field, and a field initializer would run only
    /// for the thread that initializes the class. The field therefore starts null on each thread
    /// and is filled by GetBufferPool.
    /// </summary>
    [ThreadStatic]
    private static BufferPool<byte> bufferPool;

    /// <summary>
    /// One shared encoding without a byte order mark preamble serves every UTF-8 method.
    /// </summary>
    private static readonly Encoding Utf8Encoding = new UTF8Encoding(false);

    /// <summary>
    /// The pool is created lazily on each thread's first call and is never shared across threads.
    /// </summary>
    private static BufferPool<byte> GetBufferPool()
    {
        if (bufferPool == null)
            bufferPool = new BufferPool<byte>(1);
        return bufferPool;
    }

    public static int ReadPooledByte(this Stream stream)
    {
        BufferPool<byte> pool = GetBufferPool();
        byte[] buffer = pool.Rent(1);
        // ReadBlock reports how many bytes it got, and zero means the stream was already at its
        // end. That case becomes -1, matching Stream.ReadByte.
        int value = ReadBlock(stream, buffer) <= 0 ? -1 : buffer[0];
        pool.Return(buffer);
        return value;
    }

    /// <summary>
    /// The byte goes out through the same per-thread buffer, which is returned to the pool after
    /// the write.
    /// </summary>
    public static void WritePooledByte(this Stream stream, byte value)
    {
        BufferPool<byte> pool = GetBufferPool();
        byte[] buffer = pool.Rent(1);
        buffer[0] = value;
        WriteBlock(stream, buffer);
        pool.Return(buffer);
    }

    /// <summary>
    /// Every integer reader goes through this, so each byte costs one Stream.ReadByte call, which
    /// yields 0–255, or -1 at the end of the stream.
    /// </summary>
    internal static int ReadByteValue(this Stream stream)
    {
        return stream.ReadByte();
    }

    public static ushort ReadUInt16BigEndian(this Stream stream)
    {
        // C# evaluates operands left to right, so the first byte read becomes the high byte: bytes
        // 0x12 0x34 give 0x1234.
        return (ushort)(ReadByteValue(stream) << 8 | ReadByteValue(stream));
    }

    public static void WriteUInt16BigEndian(this Stream stream, ushort value)
    {
        // The high byte is written first, so 0x1234 goes out as 0x12 then 0x34.
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }

    public static ushort ReadUInt16LittleEndian(this Stream stream)
    {
        // Here the first byte read is the low byte, so bytes 0x34 0x12 give 0x1234.
        return (ushort)(ReadByteValue(stream) | ReadByteValue(stream) << 8);
    }

    public static void WriteUInt16LittleEndian(this Stream stream, ushort value)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
    }

    public static int ReadInt32BigEndian(this Stream stream)
    {
        // The shifts are done in int, so a first byte of 0x80 or more sets the sign bit: bytes FF
        // FF FF FE give -2.
        return ReadByteValue(stream) << 24 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 8 | ReadByteValue(stream);
    }

    public static void WriteInt32BigEndian(this Stream stream, int value)
    {
        // Casting to byte keeps only the low eight bits of each shifted value, so -2 is written as
        // FF FF FF FE.
        stream.WriteByte((byte)(value >> 24));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }

    public static int ReadInt32LittleEndian(this Stream stream)
    {
        return ReadByteValue(stream) | ReadByteValue(stream) << 8 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 24;
    }

    public static void WriteInt32LittleEndian(this Stream stream, int value)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 24));
    }

    public static uint ReadUInt32BigEndian(this Stream stream)
    {
        // The cast reinterprets the int's bits as unsigned, so bytes FF FF FF FE give 4294967294
        // instead of -2.
        return (uint)(ReadByteValue(stream) << 24 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 8 | ReadByteValue(stream));
    }

    public static void WriteUInt32BigEndian(this Stream stream, uint value)
    {
        stream.WriteByte((byte)(value >> 24));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }

    public static uint ReadUInt32LittleEndian(this Stream stream)
    {
        return (uint)(ReadByteValue(stream) | ReadByteValue(stream) << 8 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 24);
    }

    public static void WriteUInt32LittleEndian(this Stream stream, uint value)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 24));
    }

    public static long ReadInt64BigEndian(this Stream stream)
    {
        // The int result is widened to long with sign extension, but the later shift by 32 pushes
        // those extension bits out of the value.
        long high = ReadByteValue(stream) << 24 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 8 | ReadByteValue(stream);
        // low must be a uint, because an int with its top bit set would sign-extend and fill the
        // upper half with ones when ORed into the long. Bytes 00 00 00 01 80 00 00 00 give high 1,
        // low 0x80000000, result 0x0000000180000000.
        uint low = (uint)(ReadByteValue(stream) << 24 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 8 | ReadByteValue(stream));
        return high << 32 | low;
    }

    public static void WriteInt64BigEndian(this Stream stream, long value)
    {
        stream.WriteByte((byte)(value >> 56));
        stream.WriteByte((byte)(value >> 48));
        stream.WriteByte((byte)(value >> 40));
        stream.WriteByte((byte)(value >> 32));
        stream.WriteByte((byte)(value >> 24));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }

    public static long ReadInt64LittleEndian(this Stream stream)
    {
        // The little-endian form reads the low four bytes first, again keeping them as uint so the
        // OR below cannot sign-extend.
        uint low = (uint)(ReadByteValue(stream) | ReadByteValue(stream) << 8 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 24);
        long high = ReadByteValue(stream) | ReadByteValue(stream) << 8 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 24;
        return low | high << 32;
    }

    public static void WriteInt64LittleEndian(this Stream stream, long value)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 24));
        stream.WriteByte((byte)(value >> 32));
        stream.WriteByte((byte)(value >> 40));
        stream.WriteByte((byte)(value >> 48));
        stream.WriteByte((byte)(value >> 56));
    }

    public static ulong ReadUInt64BigEndian(this Stream stream)
    {
        // Casting a negative int to ulong sign-extends, but the shift by 32 below drops those bits
        // as well.
        ulong high = (ulong)(ReadByteValue(stream) << 24 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 8 | ReadByteValue(stream));
        uint low = (uint)(ReadByteValue(stream) << 24 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 8 | ReadByteValue(stream));
        return high << 32 | low;
    }

    public static void WriteUInt64BigEndian(this Stream stream, ulong value)
    {
        stream.WriteByte((byte)(value >> 56));
        stream.WriteByte((byte)(value >> 48));
        stream.WriteByte((byte)(value >> 40));
        stream.WriteByte((byte)(value >> 32));
        stream.WriteByte((byte)(value >> 24));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }

    public static ulong ReadUInt64LittleEndian(this Stream stream)
    {
        uint low = (uint)(ReadByteValue(stream) | ReadByteValue(stream) << 8 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 24);
        ulong high = (ulong)(ReadByteValue(stream) | ReadByteValue(stream) << 8 | ReadByteValue(stream) << 16 | ReadByteValue(stream) << 24);
        return low | high << 32;
    }

    public static void WriteUInt64LittleEndian(this Stream stream, ulong value)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 24));
        stream.WriteByte((byte)(value >> 32));
        stream.WriteByte((byte)(value >> 40));
        stream.WriteByte((byte)(value >> 48));
        stream.WriteByte((byte)(value >> 56));
    }

    public static bool TryReadMatchingString(this Stream stream, string expected, bool nullTerminated)
    {
        // The start is remembered so a failed match can rewind. On a stream that cannot seek, the
        // bytes already read stay consumed.
        long startPosition = stream.CanSeek ? stream.Position : 0;
        int index = 0;
        int current;
        while (index < expected.Length && (current = stream.ReadByte()) >= 0)
        {
            // Each byte is compared with the char code at the same index. For example, expected
            // "PDF" against bytes P, D, X fails at index 2 and rewinds.
            if (current != expected[index])
            {
                if (stream.CanSeek)
                    stream.Position = startPosition;
                return false;
            }
            index++;
        }

        // Fewer matched bytes than expected means the stream ended early. With nullTerminated, the
        // next byte must be 0, and on success that zero is consumed as well.
        if (index < expected.Length || (nullTerminated && stream.ReadByte() != 0))
        {
            if (stream.CanSeek)
                stream.Position = startPosition;
            return false;
        }

        return true;
    }

    public static string ReadNullTerminatedString(this Stream stream)
    {
        StringBuilder builder = StringBuilderPool.Acquire(16);
        int current;
        // Testing > 0 stops at a zero byte, which is consumed but not appended, or at the end of
        // the stream.
        while ((current = stream.ReadByte()) > 0)
            builder.Append((char)current);
        return StringBuilderPool.GetStringAndRelease(builder);
    }

    public static string ReadFixedLengthString(this Stream stream, int length)
    {
        char[] chars = new char[length];
        for (int i = 0; i < length; i++)
            chars[i] = (char)stream.ReadByte();
        return new string(chars);
    }

    public static string ReadStringToEnd(this Stream stream)
    {
        StringBuilder builder = StringBuilderPool.Acquire(16);
        int current;
        // Testing >= 0 keeps zero bytes, unlike ReadNullTerminatedString, and stops only at the
        // end of the stream.
        while ((current = stream.ReadByte()) >= 0)
            builder.Append((char)current);
        return StringBuilderPool.GetStringAndRelease(builder);
    }

    public static void WriteAsciiString(this Stream stream, string value)
    {
        // Convert.ToByte throws OverflowException for a char above 255, so only chars 0–255 can be
        // written, each as one byte.
        WriteBlock(stream, Array.ConvertAll(value.ToCharArray(), c => Convert.ToByte(c)));
    }

    public static string ReadUtf8String(this Stream stream, int length)
    {
        // length counts bytes, not chars, so multi-byte UTF-8 sequences decode to fewer chars than
        // length.
        byte[] buffer = new byte[length];
        ReadBlock(stream, buffer);
        return Utf8Encoding.GetString(buffer);
    }

    /// <summary>
    /// MemoryStream.ToArray copies the whole contents whatever the current Position, so a
    /// MemoryStream is decoded from its Position and advanced past what was decoded.
    /// </summary>
    public static string ReadUtf8ToEnd(this Stream stream)
    {
        if (stream is MemoryStream memoryStream)
        {
            byte[] all = memoryStream.ToArray();
            // Position may lie beyond the data, so it is clamped. With 10 bytes and Position 4,
            // bytes 4–9 are decoded and Position becomes 10; with Position 12, nothing is decoded.
            int start = (int)Math.Min(memoryStream.Position, all.Length);
            memoryStream.Position += all.Length - start;
            return Utf8Encoding.GetString(all, start, all.Length - start);
        }

        // A seekable stream's Length only presizes the copy. CopyTo reads from the current
        // position to the end.
        using (MemoryStream copy = new MemoryStream(stream.CanSeek ? (int)stream.Length : 0))
        {
            stream.CopyTo(copy);
            ArraySegment<byte> segment = StreamExtensions.GetBufferSegment(copy);
            return Utf8Encoding.GetString(segment.Array, 0, segment.Count);
        }
    }

    public static void WriteUtf8String(this Stream stream, string value)
    {
        WriteBlock(stream, Utf8Encoding.GetBytes(value));
    }

    public static int ReadBlock(this Stream stream, byte[] buffer)
    {
        return ReadBlock(stream, buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Stream.Write transfers the whole range in one call, so unlike ReadBlock there is no loop
    /// here.
    /// </summary>
    public static void WriteBlock(this Stream stream, byte[] buffer)
    {
        stream.Write(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Stream.Read may return fewer bytes than asked even before the end, so reading repeats until
    /// count bytes arrive or Read returns 0. Asking for 10 where Read yields 4 then 6 returns 10; 4
    /// then 0 returns 4.
    /// </summary>
    public static int ReadBlock(this Stream stream, byte[] buffer, int offset, int count)
    {
        int requested = count;
        int read;
        do
        {
            read = stream.Read(buffer, offset, count);
            offset += read;
            count -= read;
        }
        while (read > 0 && count > 0);
        // requested - count is the total read. A count of 0 makes one Read call for 0 bytes and
        // returns 0.
        return requested - count;
    }
}
