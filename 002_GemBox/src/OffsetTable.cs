/*
 * Reads glyphCount + 1 offsets in either 16-bit or 32-bit form and keeps them as 32-bit values;
 * any other format throws LabeledText.
 */
using System;

internal sealed class OffsetTable : ReservedBase
{
    private readonly uint[] _offsets;

    public OffsetTable(uint[] offsets)
    {
        _offsets = offsets;
    }

    public uint[] GetOffsets()
    {
        return _offsets;
    }

    public static OffsetTable Create(ByteReader reader, int glyphCount, FontAttributes.OffsetFormat format)
    {
        // The table has one more entry than there are glyphs, so 3 glyphs read 4 offsets.
        int count = glyphCount + 1;

        if (format == FontAttributes.OffsetFormat.Offset16)
        {
            var buffer = new PooledBuffer3<ushort>(count);
            try
            {
                Span<ushort> values = buffer.GetSpan();
                reader.ReadUInt16Array(values);

                var offsets = new uint[count];
                for (int i = 0; i < count; i++)
                {
                    // 16-bit entries are doubled into uint, so a stored 300 becomes 600, and the
                    // largest value, 65535, gives 131070 without overflow.
                    offsets[i] = values[i] * 2u;
                }

                return new OffsetTable(offsets);
            }
            finally
            {
                buffer.Dispose();
            }
        }

        if (format == FontAttributes.OffsetFormat.Offset32)
        {
            return new OffsetTable(reader.ReadUInt32Array(count));
        }

        throw new LabeledText(ResourceStrings.ResolveString(1898427876), ResourceStrings.ResolveString(1898426660));
    }
}
