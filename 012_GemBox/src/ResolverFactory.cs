/*
 * Reads groups of related table headers from a big-endian reader. Each method first reads its
 * header fields, counts and 16-bit offsets, in file order from the current position. Only then
 * does it read each referenced record at headerPos plus its offset, returning one array and
 * passing the other parts out. Offsets are relative to headerPos, so with headerPos 1000 an offset
 * of 16 is read at 1016. Three methods hold their offset lists in a PooledBuffer4 released in
 * finally, so the buffer is disposed even when a nested read throws.
 */
using System;
using System.Buffers;

internal static class ResolverFactory
{
    /// <summary>
    /// The layout is the name-set offset, the entry count, then count entry offsets; every offset
    /// is followed, including zero, and the name set is read after the entries.
    /// </summary>
    internal static ChunkEntry[] ReadClassRecords(BigEndianReader stream, long headerPos, out Record nameSet)
    {
        ushort nameSetOffset = stream.ReadOffset16();
        ushort count = stream.ReadUInt16();
        Span<ushort> span = default(Span<ushort>);
        PooledBuffer4<ushort> buffer = new PooledBuffer4<ushort>(count);
        try
        {
            span = buffer.GetSpan();
            stream.ReadUInt16Values(span);
            ChunkEntry[] entries = new ChunkEntry[count];
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i] = ChunkEntry.Read(stream, headerPos + span[i]);
            }

            nameSet = Record.ReadRecord(stream, headerPos + nameSetOffset);
            ChunkEntry[] result = entries;

            return result;
        }
        finally
        {
            buffer.Dispose();
        }
    }

    internal static Record ReadValueRecords(BigEndianReader stream, long headerPos, out ClassSet weightFeature, out ValueRecord2[] lookups)
    {
        // The header holds a record offset, a ClassSet offset and a count, followed by count
        // lookup offsets; the record and the ClassSet are read before the lookups.
        ushort size = stream.ReadOffset16();
        ushort weightOffset = stream.ReadOffset16();
        ushort count = stream.ReadUInt16();
        Span<ushort> span = default(Span<ushort>);
        PooledBuffer4<ushort> buffer = new PooledBuffer4<ushort>(count);
        try
        {
            span = buffer.GetSpan();
            stream.ReadUInt16Values(span);
            Record record = Record.ReadRecord(stream, headerPos + size);
            weightFeature = ClassSet.Read(stream, headerPos + weightOffset);
            lookups = new ValueRecord2[count];
            for (int i = 0; i < lookups.Length; i++)
            {
                // A zero offset marks an absent lookup and leaves that slot null, so entries of
                // the returned array can be null.
                if (span[i] > 0)
                {
                    lookups[i] = ValueRecord2.Read(stream, headerPos + span[i]);
                }
            }

            return record;
        }
        finally
        {
            buffer.Dispose();
        }
    }

    internal static RuleLink[] ReadCoverageTables(BigEndianReader stream, long headerPos, out Record[] coverages)
    {
        // Both counts come before the offset list, and the links follow the offsets directly; the
        // links are read from the current position before any coverage record is fetched by
        // offset.
        ushort coverageCount = stream.ReadUInt16();
        ushort linkCount = stream.ReadUInt16();
        ushort[] offsets = stream.ReadUInt16Values(coverageCount);
        RuleLink[] result = RuleLink.ReadArray(stream, linkCount);
        coverages = new Record[coverageCount];
        for (int i = 0; i < coverages.Length; i++)
        {
            coverages[i] = Record.ReadRecord(stream, headerPos + offsets[i]);
        }

        return result;
    }

    internal static RuleEntries[] ReadScriptTables(BigEndianReader stream, long headerPos, out Record coverage)
    {
        ushort coverageOffset = stream.ReadOffset16();
        ushort count = stream.ReadUInt16();
        Span<ushort> span = default(Span<ushort>);
        PooledBuffer4<ushort> buffer = new PooledBuffer4<ushort>(count);
        try
        {
            span = buffer.GetSpan();
            stream.ReadUInt16Values(span);
            RuleEntries[] entries = new RuleEntries[count];
            for (int i = 0; i < entries.Length; i++)
            {
                // Zero offsets leave null entries, as in ReadValueRecords.
                if (span[i] > 0)
                {
                    entries[i] = RuleEntries.Read(stream, headerPos + span[i]);
                }
            }

            // The coverage record is read only after all entries, although its offset came first
            // in the header.
            coverage = Record.ReadRecord(stream, headerPos + coverageOffset);
            RuleEntries[] result = entries;

            return result;
        }
        finally
        {
            buffer.Dispose();
        }
    }

    internal static TableDirectory2[] ReadSubstitutionRecords(BigEndianReader stream, long headerPos, out Record coverage, out ClassSet edgePointWeight, out ClassSet edgedPointWeight, out ClassSet contraposedPointWeight)
    {
        // The four header offsets come before the count; the records they point to are fetched
        // only after the tables, at the end.
        ushort coverageOffset = stream.ReadOffset16();
        ushort edgeOffset = stream.ReadOffset16();
        ushort edgedOffset = stream.ReadOffset16();
        ushort contraposedOffset = stream.ReadOffset16();
        ushort count = stream.ReadUInt16();
        TableDirectory2[] tables = Array.Empty<TableDirectory2>();
        // A count of zero returns the shared empty array without reading any table offsets, but
        // the four header records are still read.
        if (count != 0)
        {
            ushort[] offsets = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                offsets[i] = stream.ReadOffset16();
            }

            tables = new TableDirectory2[count];
            for (int j = 0; j < tables.Length; j++)
            {
                if (offsets[j] > 0)
                {
                    tables[j] = TableDirectory2.Read(stream, headerPos + offsets[j]);
                }
            }
        }

        coverage = Record.ReadRecord(stream, headerPos + coverageOffset);
        edgePointWeight = ClassSet.Read(stream, headerPos + edgeOffset);
        edgedPointWeight = ClassSet.Read(stream, headerPos + edgedOffset);
        contraposedPointWeight = ClassSet.Read(stream, headerPos + contraposedOffset);

        return tables;
    }

    internal static RuleLink[] ReadFeatureTables(BigEndianReader stream, long headerPos, out Record[] startCoverages, out Record[] endCoverages, out Record[] advanceCoverages)
    {
        // Three count-prefixed offset lists come one after another, then the link count and the
        // links; all of these are read in this order before the three Record arrays are read
        // relative to headerPos.
        ushort startCount = stream.ReadUInt16();
        ushort[] offsets = stream.ReadUInt16Values(startCount);
        ushort endCount = stream.ReadUInt16();
        ushort[] offsets2 = stream.ReadUInt16Values(endCount);
        ushort advanceCount = stream.ReadUInt16();
        ushort[] offsets3 = stream.ReadUInt16Values(advanceCount);
        ushort linkCount = stream.ReadUInt16();
        RuleLink[] result = RuleLink.ReadArray(stream, linkCount);
        startCoverages = Record.ReadRecords(stream, headerPos, offsets);
        endCoverages = Record.ReadRecords(stream, headerPos, offsets2);
        advanceCoverages = Record.ReadRecords(stream, headerPos, offsets3);

        return result;
    }
}
