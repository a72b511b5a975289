/*
 * Compresses bytes with the PackBits scheme. Runs of three or more equal bytes become two-byte run
 * records, and all other bytes are gathered into literal records. Encode scans the input once,
 * flushes pending literals before each run and at the end, and returns the number of bytes
 * written. Writing past the destination's length throws, so the caller must size it for the worst
 * case of one header byte per literal record.
 */
using System;

internal static class PackBitsEncoder
{
    public static int Encode(ReadOnlySpan<byte> source, Span<byte> destination)
    {
        // Caps both runs and literals at this length, so a literal header is at most 126 and a run
        // header is at least -126.
        int maxLength = 127;
        int position = 0;
        int written = 0;
        int literalCount = 0;

        while (position < source.Length)
        {
            // Example: the input A A A B gives run header FE and byte A, then literal header 00
            // and byte B, so Encode returns 4.
            if (IsRunStart(source, position))
            {
                if (literalCount > 0)
                {
                    // Pending literal bytes end just before position, so they are written before
                    // the run that follows them.
                    WriteLiteral(source, position, literalCount, destination, written);
                    written += literalCount + 1;
                }

                int runLength = GetRunLength(source, position, maxLength);
                WriteRun(source, position, runLength, destination, written);
                written += 2;
                literalCount = 0;
                position += runLength;
            }
            else
            {
                literalCount++;
                position++;

                if (literalCount >= maxLength)
                {
                    WriteLiteral(source, position, literalCount, destination, written);
                    written += literalCount + 1;
                    literalCount = 0;
                }
            }
        }

        if (literalCount > 0)
        {
            WriteLiteral(source, position, literalCount, destination, written);
            written += literalCount + 1;
        }

        return written;
    }

    private static void WriteLiteral(ReadOnlySpan<byte> source, int end, int count, Span<byte> destination, int offset)
    {
        int start = end - count;
        sbyte header = (sbyte)(count - 1);
        destination[offset] = (byte)header;
        source.Slice(start, count).CopyTo(destination.Slice(offset + 1));
    }

    private static void WriteRun(ReadOnlySpan<byte> source, int position, int count, Span<byte> destination, int offset)
    {
        // The header is 1 minus count in two's complement, so a run of 5 gets -4, stored as 0xFC.
        sbyte header = (sbyte)(-count + 1);
        destination[offset] = (byte)header;
        destination[offset + 1] = source[position];
    }

    /// <summary>
    /// Needs two following bytes equal to this one, meaning three in a row; a pair of equal bytes
    /// stays in a literal.
    /// </summary>
    private static bool IsRunStart(ReadOnlySpan<byte> source, int position)
    {
        byte value = source[position];
        int repeats = 0;

        for (int i = position + 1; i < source.Length; i++)
        {
            if (source[i] != value)
            {
                break;
            }

            repeats++;
            if (repeats >= 2)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts this byte plus its equal followers, stopping at maxLength even if the run continues.
    /// </summary>
    private static int GetRunLength(ReadOnlySpan<byte> source, int position, int maxLength)
    {
        byte value = source[position];
        int length = 1;

        for (int i = position + 1; i < source.Length; i++)
        {
            if (source[i] != value)
            {
                break;
            }

            length++;
            if (length == maxLength)
            {
                break;
            }
        }

        return length;
    }
}
