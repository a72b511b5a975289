/// <summary>
/// Loads the numOfLines + 1 offsets of a TrueType/OpenType 'loca' table in either the 16-bit or the
/// 32-bit form and keeps them as uint values.
/// </summary>
internal sealed class OffsetTable : IBinaryLoadable
{
    private readonly uint[] offsetValues;

    public OffsetTable(uint[] metrics)
    {
        offsetValues = metrics;
    }

    public uint[] GetOffsets()
    {
        return offsetValues;
    }

    public static OffsetTable LoadOffsets(BigEndianReader data, int numOfLines, FontHeadTable.IndexToLocFormat format)
    {
        int i;

        int locationCount = numOfLines + 1;
        if (format == FontHeadTable.IndexToLocFormat.Offset16)
        {
            var offsets = new PooledSpanBuffer<ushort>(locationCount);
            try
            {
                System.Span<ushort> offsetsSpan = offsets.GetSpan();
                data.ReadUInt16Into(offsetsSpan);

                uint[] metrics = new uint[locationCount];

                for (i = 0; i < locationCount; i++)
                    metrics[i] = (uint)offsetsSpan[i] * 2;

                return new OffsetTable(metrics);
            }
            finally
            {
                // Runs even when the read throws, so the pooled buffer is always returned.
                offsets.Dispose();
            }
        }
        else if (format == FontHeadTable.IndexToLocFormat.Offset32)
            return new OffsetTable(data.ReadUInt32Array(locationCount));
        else
            throw new LabeledItem("Invalid indexToLocFormat value.", "SfntTableIndexLocationFormat");
    }
}
