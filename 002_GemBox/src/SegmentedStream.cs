/*
 * Presents a sequence of byte segments as one forward-only read stream. A subclass supplies the
 * segments one at a time through TryFillSegment and SetSegment. Both read methods share the
 * position field and fetch a new segment only when position says the current one is used up.
 */
using System;
using System.Diagnostics;
using System.IO;

internal abstract class SegmentedStream : ReadOnlyStream
{
    /// <summary>
    /// A value of 0 means the next read must fetch a new segment. A positive value is the offset of
    /// the next unread byte in the current segment. -1 means TryFillSegment has reported the end,
    /// after which no further refill is attempted.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int position;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ArraySegment<byte> segment;

    /// <summary>
    /// An override that returns true must already have stored the new segment with SetSegment,
    /// because both read methods fetch it immediately afterwards.
    /// </summary>
    protected abstract bool TryFillSegment();

    protected SegmentedStream(Stream stream, bool leaveOpen)
        : base(stream, leaveOpen)
    {
    }

    protected ArraySegment<byte> GetSegment() => segment;

    protected void SetSegment(ArraySegment<byte> value) => segment = value;

    public sealed override int Read(byte[] buffer, int offset, int count)
    {
        ArraySegment<byte> arraySegment = GetSegment();
        int num = 0;
        while (count > 0)
        {
            if (position <= 0)
            {
                if (position != 0)
                {
                    break;
                }

                if (TryFillSegment())
                {
                    arraySegment = GetSegment();
                }
                else
                {
                    position = -1;
                    break;
                }
            }

            // Example: with a 10-byte segment, position 7 and count 5, num3 is 2. The last 3 bytes
            // are copied, position returns to 0, and the next pass refills and copies the other 2.
            // An empty segment copies nothing and simply triggers another refill.
            int num2 = position + count;
            int num3 = num2 - arraySegment.Count;
            if (num3 > 0)
            {
                int num4 = arraySegment.Count - position;
                Buffer.BlockCopy(arraySegment.Array, arraySegment.Offset + position, buffer, offset, num4);
                num += num4;
                count = num3;
                offset += num4;
                position = 0;
            }
            else
            {
                Buffer.BlockCopy(arraySegment.Array, arraySegment.Offset + position, buffer, offset, count);
                num += count;
                count = 0;
                position = num2;
                // Ending exactly on the segment's last byte resets position to 0, so the next read
                // fetches a new segment.
                if (num3 == 0)
                {
                    position = 0;
                }
            }
        }

        return num;
    }

    public sealed override int ReadByte()
    {
        if (position <= 0)
        {
            if (position == 0)
            {
                if (!TryFillSegment())
                {
                    position = -1;
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }

        ArraySegment<byte> arraySegment = GetSegment();
        byte result = arraySegment.Array[arraySegment.Offset + position];
        position++;
        if (position == arraySegment.Count)
        {
            position = 0;
        }

        return result;
    }
}
