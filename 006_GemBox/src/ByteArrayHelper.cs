using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class ByteArrayHelper
{
    public static int CopyBytes(byte[] src, int srcOff, byte[] dst, int dstOff, int size)
    {
        // For 128 bytes or fewer, a plain loop is used instead of Buffer.BlockCopy. Both paths
        // copy the same bytes and return size unchanged.
        if (size <= 128)
        {
            for (int i = 0; i < size; i++)
                dst[dstOff + i] = src[srcOff + i];
        }
        else
        {
            Buffer.BlockCopy(src, srcOff, dst, dstOff, size);
        }

        return size;
    }

    public static byte[] Clone(byte[] src)
    {
        var ret = new byte[src.Length];
        CopyBytes(src, 0, ret, 0, src.Length);
        return ret;
    }

    public static byte[] CopyTruncated(byte[] src, int newLength)
    {
        var ret = new byte[newLength];
        // Copies at most the shorter of the two lengths. A larger newLength leaves zero padding at
        // the end.
        CopyBytes(src, 0, ret, 0, Math.Min(src.Length, newLength));
        return ret;
    }

    public static byte[] ReverseCopy(byte[] src, int count, int? length)
    {
        // The result length defaults to count when length is null. A longer length leaves trailing
        // zero bytes, and a shorter one throws while indexing.
        var ret = new byte[length.GetValueOrDefault(count)];
        // The first count bytes of src are written in reverse order, so src[0] ends up at
        // ret[count - 1].
        for (int i = 0; i < count; i++)
            ret[count - 1 - i] = src[i];
        return ret;
    }

    /// <summary>
    /// The uint is reinterpreted as an int with no range check, so the bit pattern is kept. For
    /// example, 0xFFFFFFFF becomes the bytes FF FF FF FF.
    /// </summary>
    public static byte[] UIntToBytes(uint value) => IntToBytes((int)value);

    public static Span<byte> WriteInt32(int value, Span<byte> buf)
    {
        // Writes little-endian: the low byte goes to buf[0]. buf must hold at least 4 bytes.
        buf[0] = (byte)(value);
        buf[1] = (byte)(value >> 8);
        buf[2] = (byte)(value >> 16);
        buf[3] = (byte)(value >> 24);
        return buf.Slice(0, 4);
    }

    public static byte[] IntToBytes(int value)
    {
        var buf = new byte[4];
        WriteInt32(value, buf);
        return buf;
    }

    /// <summary>
    /// Little-endian read that is the inverse of WriteInt32. A top byte of 0x80 or more gives a
    /// negative result.
    /// </summary>
    public static int ReadInt32(byte[] bs, int offset) =>
        (bs[offset + 0] << 0) |
        (bs[offset + 1] << 8) |
        (bs[offset + 2] << 16) |
        (bs[offset + 3] << 24);

    public static int ReadInt32Span(ReadOnlySpan<byte> bs) =>
        (bs[0] << 0) |
        (bs[1] << 8) |
        (bs[2] << 16) |
        (bs[3] << 24);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool RangeEquals(byte[] a, int aOff, byte[] b, int bOff, int len)
    {
        for (int i = 0; i < len; i++)
        {
            if (a[aOff + i] != b[bOff + i])
                return false;
        }
        return true;
    }

    public static bool ArrayEquals(byte[] a, byte[] b)
    {
        // Arrays of different length are never equal. Two empty arrays are equal.
        if (a.Length != b.Length)
            return false;
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
                return false;
        }
        return true;
    }

    public static int ComputeHash(byte[] a, int offset, int end)
    {
        int h1 = 352654597;
        int h2 = h1;
        int i = offset + 7;
        for (; i < end; i += 8)
        {
            // Each pass folds eight bytes: bytes i-7..i-4 into h1 and bytes i-3..i into h2, both
            // big-endian. The loop stops once fewer than eight bytes remain before end.
            h1 = unchecked(h1 + (h1 << 5) + (h1 >> 27) ^
                (a[i - 7] << 24 | a[i - 6] << 16 | a[i - 5] << 8 | a[i - 4]));
            h2 = unchecked(h2 + (h2 << 5) + (h2 >> 27) ^
                (a[i - 3] << 24 | a[i - 2] << 16 | a[i - 1] << 8 | a[i - 0]));
        }
        // After the loop, i points one past the last full 8-byte block plus 7. Stepping back 4
        // checks whether a whole 4-byte word still fits before end.
        i -= 4;
        if (i < end)
        {
            h1 = unchecked(h1 + (h1 << 5) + (h1 >> 27) ^
                (a[i - 3] << 24 | a[i - 2] << 16 | a[i - 1] << 8 | a[i - 0]));
            i += 4;
            // A partial word of one to three bytes remains when i - 3 < end. GetTailBits pads the
            // missing low bytes with zero.
            if (i - 3 < end)
                h2 = unchecked(h2 + (h2 << 5) + (h2 >> 27) ^ GetTailBits(a, i, end));
        }
        else if (i - 3 < end)
        {
            h1 = unchecked(h1 + (h1 << 5) + (h1 >> 27) ^ GetTailBits(a, i, end));
        }
        // The two lanes are combined with unchecked arithmetic, so overflow wraps silently. The
        // result depends on byte order and position as well as content.
        return unchecked(h1 + h2 * 1566083941);
    }

    internal static int GetTailBits(byte[] a, int i, int end)
    {
        // i - end is the count of missing bytes in the last 4-byte word. For example, with end =
        // 10 and i = 11, one byte is missing, so only bytes i-3 and i-2 (8 and 9) are used. Any
        // other distance contributes 0.
        switch (i - end)
        {
            case 0:
                return a[i - 3] << 24 | a[i - 2] << 16 | a[i - 1] << 8;
            case 1:
                return a[i - 3] << 24 | a[i - 2] << 16;
            case 2:
                return a[i - 3] << 24;
        }
        return 0;
    }
}
