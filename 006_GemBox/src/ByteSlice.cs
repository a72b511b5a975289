/*
 * Represents a window over a shared byte array, from start inclusive to end exclusive, so parsing
 * code can pass sub-ranges around without copying the bytes. Slice, Head and the indexer all work
 * relative to start and share the same array, while ToArray and Join allocate new buffers.
 * Equality and hashing depend on the bytes inside the range, not on the array or the offsets, so
 * equal content taken from different buffers compares equal.
 */
#pragma warning disable 1591

using System;
using System.Diagnostics;
using System.Globalization;

internal struct ByteSlice : IEquatable<ByteSlice>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int start;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int end;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte[] data;

    /// <summary>
    /// Covers the whole array; data must not be null because its Length is read here.
    /// </summary>
    public ByteSlice(byte[] data) : this(0, data.Length, data)
    {
    }

    public ByteSlice(int start, int end, byte[] data)
    {
        this.start = start;
        this.end = end;
        this.data = data;
    }

    public bool IsSingleSpace()
    {
        // True only for a one-byte slice holding an ASCII space (32).
        return end == start + 1 && data[start] == 32;
    }

    public int GetLength()
    {
        return end - start;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public byte this[int index]
    {
        // The index counts from start and is not compared with end, so only the array's own bounds
        // apply.
        get { return data[start + index]; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string DebuggerDisplayValue
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865300728), start, end, end - start, data?.Length, new string(ToCharArray()));
        }
    }

    public ByteSlice Slice(int offset)
    {
        // Keeps the original end, so the result is the tail that begins offset bytes in.
        return new ByteSlice(start + offset, end, data);
    }

    public ByteSlice Slice(int offset, int length)
    {
        int first = start + offset;
        // Example: with start 10, Slice(2, 3) gives the range 12 to 15.
        return new ByteSlice(first, first + length, data);
    }

    public ByteSlice Head(int length)
    {
        return new ByteSlice(start, start + length, data);
    }

    public bool Equals(ByteSlice other)
    {
        // Lengths are compared first so that RangeEquals only runs on equal-sized ranges; two
        // empty slices are equal.
        if (other.GetLength() != GetLength())
        {
            return false;
        }
        return ByteArrayHelper.RangeEquals(data, start, other.data, other.start, GetLength());
    }

    public override bool Equals(object obj)
    {
        if (obj is ByteSlice)
        {
            return Equals((ByteSlice)obj);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return ByteArrayHelper.ComputeHash(data, start, end);
    }

    private char[] ToCharArray()
    {
        if (GetLength() == 0)
        {
            return Array.Empty<char>();
        }

        char[] chars = new char[GetLength()];
        for (int i = 0; i < chars.Length; i++)
        {
            // Each byte becomes the char with the same code, which is enough for the debugger
            // display.
            chars[i] = (char)data[start + i];
        }
        return chars;
    }

    public byte[] ToArray()
    {
        byte[] result = new byte[GetLength()];
        Buffer.BlockCopy(data, start, result, 0, GetLength());
        return result;
    }

    public bool TryGetInt(out int value)
    {
        // Reads the range as a big-endian number: bytes 01 02 give shifts of 8 and then 0, so
        // 0x0100 | 0x02 = 258. An empty slice yields 0 and true, and four bytes whose top bit is
        // set produce a negative int.
        value = 0;
        // More than four bytes cannot fit in an int, so the value stays 0 and false is returned.
        if (GetLength() > 4)
        {
            return false;
        }

        int shift = (GetLength() - 1) * 8;
        for (int i = start; i < end; i++)
        {
            value |= data[i] << shift;
            shift -= 8;
        }
        return true;
    }

    public int CopyTo(byte[] destination, int offset, int count)
    {
        return ByteArrayHelper.CopyBytes(data, start, destination, offset, count);
    }

    public int CopyTo(byte[] destination, int offset)
    {
        return CopyTo(destination, offset, GetLength());
    }

    public bool Matches(byte[] other, int offset, int count)
    {
        // Compares count bytes from start with other at offset; count is not checked against this
        // slice's length.
        return ByteArrayHelper.RangeEquals(data, start, other, offset, count);
    }

    public static ByteSlice Join(ByteSlice first, ByteSlice second, byte separator)
    {
        // Example: "ab" and "cd" with ';' make the five-byte buffer "ab;cd". The separator slot
        // lies between the two copies, so writing it last overwrites nothing.
        byte[] buffer = new byte[first.GetLength() + 1 + second.GetLength()];
        first.CopyTo(buffer, 0);
        second.CopyTo(buffer, first.GetLength() + 1);
        buffer[first.GetLength()] = separator;
        return new ByteSlice(buffer);
    }

    public bool StartsWith(string prefix)
    {
        if (GetLength() < prefix.Length)
        {
            return false;
        }

        for (int i = 0; i < prefix.Length; i++)
        {
            // Compares each byte with the char's code, so a prefix char above 255 can never match.
            if (data[start + i] != prefix[i])
            {
                return false;
            }
        }
        return true;
    }
}
