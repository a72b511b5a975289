/*
 * Static byte helpers for copying, cloning, resizing, reversing, little-endian 32-bit conversion,
 * span comparison and range hashing. The copying helpers all go through CopyBytes, and the
 * integer-to-bytes helpers all go through WriteInt32.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ByteUtils2
{
    public static int CopyBytes(byte[] source, int sourceOffset, byte[] destination, int destinationOffset, int count) // CopyTo
    {
        // Counts up to 128 are copied in a plain loop and larger counts use Buffer.BlockCopy;
        // either way the method returns count unchanged.
        if (count <= 128)
        {
            for (int i = 0; i < count; i++)
                destination[destinationOffset + i] = source[sourceOffset + i];
        }
        else
        {
            Buffer.BlockCopy(source, sourceOffset, destination, destinationOffset, count);
        }

        return count;
    }

    public static byte[] CloneBytes(byte[] source) // Clone
    {
        var result = new byte[source.Length];
        CopyBytes(source, 0x0, result, 0x0, source.Length);

        return result;
    }

    public static byte[] ResizeBytes(byte[] source, int length) // WithCapacity
    {
        var result = new byte[length];
        // Copies only the overlap: growing a 4-byte array to 6 leaves two trailing zeros, and
        // shrinking it to 2 keeps the first two bytes.
        CopyBytes(source, 0x0, result, 0x0, Math.Min(source.Length, length));

        return result;
    }

    public static byte[] ReverseBytes(byte[] source, int count, int? length) // Reverse
    {
        // The result has length bytes, or count when length is null, and any slots past count stay
        // zero; for example {1,2,3} with count 3 and length 5 gives {3,2,1,0,0}.
        var result = new byte[length ?? count];
        for (int i = 0; i < count; i++)
            result[count - 1 - i] = source[i];

        return result;
    }

    /// <summary>
    /// The cast keeps the bit pattern, so 0xFFFFFFFF yields the same four 0xFF bytes as -1.
    /// </summary>
    public static byte[] UInt32ToBytes(uint value) // GetBytes U32
        => Int32ToBytes((int)value);

    public static Span<byte> WriteInt32(int value, Span<byte> destination)
    {
        // Little-endian order: 0x01020304 is written as 04, 03, 02, 01, and only the first four
        // bytes of destination are returned.
        destination[0x0] = (byte)value;
        destination[0x1] = (byte)(value >> 8);
        destination[0x2] = (byte)(value >> 16);
        destination[0x3] = (byte)(value >> 24);

        return destination[..0x4];
    }

    public static byte[] Int32ToBytes(int value) // GetBytes I32
    {
        var result = new byte[0x4];
        WriteInt32(value, result);

        return result;
    }

    /// <summary>
    /// Inverse of WriteInt32: it rebuilds the value from four little-endian bytes starting at
    /// offset.
    /// </summary>
    public static int ReadInt32(byte[] source, int offset) // ToI32
        => source[offset] | source[offset + 1] << 8 | source[offset + 2] << 16 | source[offset + 3] << 24;

    public static int ReadInt32Span(ReadOnlySpan<byte> source) // ToI32
        => source[0x0] | source[0x1] << 8 | source[0x2] << 16 | source[0x3] << 24;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool BytesEqualAt(byte[] first, int firstOffset, byte[] second, int secondOffset, int count)
        => new ReadOnlySpan<byte>(first, firstOffset, count).SequenceEqual(new ReadOnlySpan<byte>(second, secondOffset, count));

    public static bool BytesEqual(byte[] first, byte[] second)
        => new ReadOnlySpan<byte>(first).SequenceEqual(new ReadOnlySpan<byte>(second));

    /// <summary>
    /// Hashes the bytes from start up to end, exclusive. HashCode is seeded per process, so the
    /// value is only comparable within one run.
    /// </summary>
    public static int HashBytes(byte[] source, int start, int end) // GetHashCode
    {
        var hc = new HashCode();
        hc.AddBytes(new(source, start, end - start));
        return hc.ToHashCode();
    }
}
