/*
 * Byte-array copy, clone, resize, reverse, compare and hash helpers plus 32-bit little-endian
 * conversion. Clone and resize both copy through CopyBytes, and the int writers and readers put
 * the least significant byte first, so GetInt32Bytes followed by ReadInt32 restores the value.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ByteArrayHelpers
{
    public static int CopyBytes(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int count)
    {
        // Copies of 128 bytes or fewer skip the Buffer.BlockCopy call; either path returns count.
        if (count <= 128)
        {
            for (var i = 0; i < count; i++)
                destination[destinationIndex + i] = source[sourceIndex + i];

            return count;
        }

        Buffer.BlockCopy(source, sourceIndex, destination, destinationIndex, count);

        return count;
    }

    public static byte[] CloneBytes(byte[] source)
    {
        var r = new byte[source.Length];
        CopyBytes(source, 0, r, 0, source.Length);
        return r;
    }

    public static byte[] ResizeBytes(byte[] source, int length)
    {
        var r = new byte[length];
        // A shorter length truncates and a longer one leaves zeros after the copy, e.g. 3 bytes to
        // length 5 gives those 3 then 2 zeros.
        CopyBytes(source, 0, r, 0, Math.Min(source.Length, length));
        return r;
    }

    public static byte[] ReverseBytes(byte[] source, int count, int? length)
    {
        // Length defaults to count; a larger length leaves zeros after the reversed bytes, e.g.
        // [1, 2, 3] with count 3 and length 4 gives [3, 2, 1, 0].
        var r = new byte[length ?? count];

        for (var i = 0; i < count; i++)
            r[count - 1 - i] = source[i];

        return r;
    }

    /// <summary>
    /// The cast keeps the bit pattern, so uint.MaxValue encodes as FF FF FF FF.
    /// </summary>
    public static byte[] GetBytesLittleEndian(uint value) => GetInt32Bytes((int)value);

    public static Span<byte> WriteInt32LittleEndian(int value, Span<byte> span)
    {
        span[0] = (byte)value;
        span[1] = (byte)(value >> 8);
        span[2] = (byte)(value >> 16);
        span[3] = (byte)(value >> 24);
        return span.Slice(0, 4);
    }

    public static byte[] GetInt32Bytes(int value)
    {
        var bytes = new byte[4];
        WriteInt32LittleEndian(value, bytes);
        return bytes;
    }

    public static int ReadInt32(byte[] source, int index) => source[index] | (source[index + 1] << 8) | (source[index + 2] << 16) | (source[index + 3] << 24);

    public static int ReadInt32(ReadOnlySpan<byte> source) => source[0] | (source[1] << 8) | (source[2] << 16) | (source[3] << 24);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool RangeEquals(byte[] first, int firstIndex, byte[] second, int secondIndex, int count) => new ReadOnlySpan<byte>(first, firstIndex, count).SequenceEqual(new ReadOnlySpan<byte>(second, secondIndex, count));

    public static bool ArrayEquals(byte[] first, byte[] second) => new ReadOnlySpan<byte>(first).SequenceEqual(new ReadOnlySpan<byte>(second));

    public static int ComputeHash(byte[] key, int from, int end)
    {
        var hashCode = default(HashCode);
        hashCode.AddBytes(new ReadOnlySpan<byte>(key, from, end - from));
        return hashCode.ToHashCode();
    }
}
