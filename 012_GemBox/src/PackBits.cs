/*
 * Compresses bytes with the PackBits run-length scheme. A header byte n from 0 to 127 is followed
 * by n + 1 literal bytes, and n from -1 to -127 is followed by one byte repeated 1 - n times.
 * Encode scans once, gathering literals until it meets a byte followed by two equal bytes, then
 * emits the pending literals and the run. The caller must size destination to hold the output, and
 * the return value is the number of bytes written.
 */
using System;

internal static class PackBits
{
    public static int Encode(ReadOnlySpan<byte> source, Span<byte> destination)
    {
        // Caps both runs and literal blocks at 127 bytes, so every header stays between -126 and
        // 126.
        int maxRunCount = 127;
        int sourceIndex = 0, destinationIndex = 0, literalCount = 0;
        while (sourceIndex < source.Length)
        {
            // For example, A A A B encodes as FE 41 00 42: a three-byte run with header -2, then a
            // one-byte literal with header 0.
            if (IsRepeated(source, sourceIndex))
            {
                if (literalCount > 0)
                {
                    WriteLiteral(source, sourceIndex, literalCount, destination, destinationIndex);
                    destinationIndex += literalCount + 1;
                }
                int runCount = GetRunCount(source, sourceIndex, maxRunCount);
                WriteRepeated(source, sourceIndex, runCount, destination, destinationIndex);
                destinationIndex += 2;
                literalCount = 0;
                sourceIndex += runCount;
            }
            else
            {
                ++literalCount;
                ++sourceIndex;
                if (literalCount >= maxRunCount)
                {
                    WriteLiteral(source, sourceIndex, literalCount, destination, destinationIndex);
                    destinationIndex += literalCount + 1;
                    literalCount = 0;
                }
            }
        }
        if (literalCount > 0)
        {
            WriteLiteral(source, sourceIndex, literalCount, destination, destinationIndex);
            destinationIndex += literalCount + 1;
        }
        return destinationIndex;

        static void WriteLiteral(ReadOnlySpan<byte> source, int index, int length,
            Span<byte> destination, int destinationIndex)
        {
            // index points just past the literal bytes, because they are consumed before being
            // written, so the block starts length bytes back.
            int start = index - length;
            sbyte n = (sbyte)(length - 1);
            destination[destinationIndex] = (byte)n;
            source.Slice(start, length).CopyTo(destination.Slice(destinationIndex + 1));
        }

        static void WriteRepeated(ReadOnlySpan<byte> source, int index, int runCount,
            Span<byte> destination, int destinationIndex)
        {
            sbyte n = (sbyte)(-runCount + 1);
            destination[destinationIndex] = (byte)n;
            destination[destinationIndex + 1] = source[index];
        }

        // Needs three equal bytes in a row; a pair of equal bytes stays inside the literal block.
        static bool IsRepeated(ReadOnlySpan<byte> source, int index)
        {
            var value = source[index];
            int repeated = 0;
            for (int i = index + 1; i < source.Length; ++i)
            {
                if (source[i] != value)
                    break;
                ++repeated;
                if (repeated >= 2)
                    return true;
            }
            return false;
        }

        static int GetRunCount(ReadOnlySpan<byte> source, int index, int maxRunCount)
        {
            var value = source[index];
            int runCount = 1;
            for (int i = index + 1; i < source.Length; ++i)
            {
                if (source[i] != value)
                    break;
                ++runCount;
                if (runCount == maxRunCount)
                    break;
            }
            return runCount;
        }
    }
}
