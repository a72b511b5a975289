using System.Diagnostics;
using System.IO;

/// <summary>
/// Represents a list of records that are read through 16-bit offsets.
/// Threading: This class is immutable and thread-safe.
/// </summary>
internal sealed class LookupTable2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort numRecs;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GlyphClassTable[] ratRanges;

    private LookupTable2(ushort numRecs, GlyphClassTable[] ratRanges)
    {
        this.numRecs = numRecs;
        this.ratRanges = ratRanges;
    }

    public ushort GetCount() => numRecs;

    public GlyphClassTable[] GetSubtables() => ratRanges;

    /// <summary>
    /// Reads the table from the specified font reader.
    /// </summary>
    public static LookupTable2 Read(BigEndianReader reader, long offset)
    {
        // Move to the table.
        reader.SeekTo(offset, SeekOrigin.Begin);

        // Read the number of records.
        var numRecs = reader.ReadEnumUInt16();

        // Read the record offsets.
        var numRecsNumber = numRecs;
        // The pooled offset buffer is disposed in finally even if reading a record throws.
        var recsOffsets = new PooledSpanBuffer<ushort>(numRecsNumber);

        try
        {
            var recsOffsetsSpan = recsOffsets.GetSpan();
            reader.ReadUInt16Into(recsOffsetsSpan);

            // Read the records.
            var records = new GlyphClassTable[numRecsNumber];
            for (int i = 0; i < records.Length; i++)
                records[i] = GlyphClassTable.mdo(reader, offset + recsOffsetsSpan[i]);

            return new LookupTable2(numRecs, records);
        }
        finally
        {
            recsOffsets.Dispose();
        }
    }
}
