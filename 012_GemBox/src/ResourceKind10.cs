/*
 * Holds a table of unsigned offsets read from a big-endian reader, always one entry longer than
 * the given count. In the Offset16 format each 16-bit value is multiplied by 2, and in the
 * Offset32 format the values are read directly. Any other format throws InvalidTableException.
 */
using System;

internal sealed class ResourceKind10 : ResourceBase
{
    private readonly uint[] entries;

    public ResourceKind10(uint[] entries)
    {
        this.entries = entries;
    }

    public uint[] GetEntries()
    {
        return this.entries;
    }

    public static ResourceKind10 ReadOffsets(BigEndianReader reader, int count, ResourceKind03.OffsetFormat format)
    {
        int i;
        // A count of 3 reads 4 values.
        var entryCount = count + 1;
        uint[] values;
        Span<ushort> shortValues;
        ResourceKind10 result;

        if (format == ResourceKind03.OffsetFormat.Offset16)
        {
            var buffer = new PooledBuffer4<ushort>(entryCount);
            try
            {
                shortValues = buffer.GetSpan();

                reader.ReadUInt16Array(shortValues);
                values = new uint[entryCount];
                for (i = 0; i < entryCount; i++)
                {
                    // Multiplying by 2u works in uint, so the largest 16-bit value 65535 becomes
                    // 131070 without wrapping.
                    values[i] = shortValues[i] * 2u;
                }

                result = new ResourceKind10(values);
            }
            finally
            {
                // The pooled buffer is returned in finally even when the read throws.
                buffer.Dispose();
            }
        }
        else
        {
            if (format == ResourceKind03.OffsetFormat.Offset32)
            {
                return new ResourceKind10(reader.ReadUInt32Array(entryCount));
            }

            throw new InvalidTableException(StringResources.GetString(1104321718), StringResources.GetString(1104315382));
        }

        return result;
    }
}
