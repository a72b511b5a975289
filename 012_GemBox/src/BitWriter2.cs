/*
 * Sets or clears bits in a byte span, counting bit 0 as the most significant bit of each byte.
 */
using System;

internal static class BitWriter2
{
    public static void WriteBits(Span<byte> bytes, int state, uint count, byte state2)
    {
        const int SegmentSize = 8, FlagMask = 128;

        var shift = state % SegmentSize;
        var segmentIndex = state / SegmentSize;
        // The loop runs count times. For example, state 10 and count 3 give byte 1 and shift 2, so
        // it touches masks 0x20, 0x10 and 0x08. A state2 of 1 sets those bits; any other value
        // clears them.
        var end = segmentIndex + shift + (int)count;

        if (state2 == 1)
        {
            var mask = FlagMask;

            for (var i = shift + segmentIndex; i < end; i++)
            {
                bytes[segmentIndex] |= (byte)(mask >> shift);

                if (++shift >= SegmentSize)
                {
                    shift = 0;
                    segmentIndex++;
                }
            }
        }
        else
        {
            var notMask = ~FlagMask;

            for (var i = shift + segmentIndex; i < end; i++)
            {
                // ~128 is negative, so >> fills with ones and only the target bit becomes zero.
                bytes[segmentIndex] &= (byte)(notMask >> shift);

                if (++shift >= SegmentSize)
                {
                    shift = 0;
                    segmentIndex++;
                }
            }
        }
    }

    public static void SetBit(Span<byte> bytes, int index, int bit)
    {
        // Shift binds looser than minus, so this is 1 << (7 - bit).
        bytes[index] |= (byte)(1 << 7 - bit);
    }

    public static void ClearBit(Span<byte> bytes, int index, int bit)
    {
        bytes[index] = (byte)(bytes[index] & ~(1 << 7 - bit));
    }
}
