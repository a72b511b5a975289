/*
 * Parses several layouts of big-endian font lookup subtables. Each method first reads a fixed
 * header from the reader's current position: 16-bit offsets, counts, and count-sized offset
 * arrays. It then reads each referenced child table at tableOffset plus its offset. One result is
 * returned and the others come back through out parameters. Where a loop tests for a positive
 * offset, a zero offset leaves a null slot in the result array. Offset arrays come either from a
 * pooled span buffer, released in a finally block, or from ordinary arrays.
 */
using System;

internal static class FontTableReader {
    internal static SubtableRecord[] ReadGlyphSubtables(BigEndianReader reader, long tableOffset, out CoverageTable coverage) {
        // Header order is fixed: coverage offset, subtable count, then count offsets. Reading the
        // fields in another order misaligns every later field.
        ushort coverageOffset = reader.ReadUInt16Value();
        ushort count = reader.ReadEnumUInt16();
        // The buffer holds only the offsets. It is disposed in finally even when a child read
        // throws, so the span must not outlive this block.
        var buffer = new PooledSpanBuffer<ushort>(count);
        try
        {
            Span<ushort> offsets = buffer.GetSpan();
            reader.ReadUInt16Into(offsets);
            var subtables = new SubtableRecord[count];
            for (var index = 0; index < subtables.Length; ++index)
            {
                // There is no zero check here, so every offset is followed; for example,
                // tableOffset 1000 with offset 32 reads a subtable at 1032.
                subtables[index] = SubtableRecord.Read(reader, tableOffset + offsets[index]);
            }
            // Coverage is read only after the header has been consumed and all subtables are read.
            coverage = CoverageTable.Read(reader, tableOffset + coverageOffset);
            return subtables;
        }
        finally
        {
            buffer.Dispose();
        }
    }
    internal static CoverageTable ReadLookupTables(BigEndianReader reader, long tableOffset, out IndexMap indexMap, out EntryTable[] entries) {
        // This layout holds two header offsets, coverage and index map, before the count and the
        // entry offsets.
        ushort coverageOffset = reader.ReadUInt16Value();
        ushort indexMapOffset = reader.ReadUInt16Value();
        ushort count = reader.ReadEnumUInt16();
        var buffer = new PooledSpanBuffer<ushort>(count);
        try
        {
            Span<ushort> offsets = buffer.GetSpan();
            reader.ReadUInt16Into(offsets);
            var coverage = CoverageTable.Read(reader, tableOffset + coverageOffset);
            indexMap = IndexMap.Read(reader, tableOffset + indexMapOffset);
            entries = new EntryTable[count];
            for (var index = 0; index < entries.Length; ++index)
            {
                // A zero offset marks a missing entry, so that slot stays null and callers must
                // allow for null entries.
                if (offsets[index] > 0)
                {
                    entries[index] = EntryTable.Read(reader, tableOffset + offsets[index]);
                }
            }
            return coverage;
        }
        finally
        {
            buffer.Dispose();
        }
    }
    internal static BranchRef[] ReadFeatureTables(BigEndianReader reader, long tableOffset, out CoverageTable[] coverages) {
        ushort count = reader.ReadEnumUInt16();
        ushort branchCount = reader.ReadEnumUInt16();
        // The branch records follow the offset array directly in the header, so they are read from
        // the current position rather than through an offset. They must be read before any
        // coverage table.
        ushort[] offsets = reader.ReadUInt16Array(count);
        BranchRef[] branches = BranchRef.ReadArray(reader, branchCount);
        coverages = new CoverageTable[count];
        for (var index = 0; index < coverages.Length; ++index)
        {
            coverages[index] = CoverageTable.Read(reader, tableOffset + offsets[index]);
        }
        return branches;
    }
    internal static LookupEntry[] ReadClassTables(BigEndianReader reader, long tableOffset, out CoverageTable coverage) {
        ushort coverageOffset = reader.ReadUInt16Value();
        ushort count = reader.ReadEnumUInt16();
        var buffer = new PooledSpanBuffer<ushort>(count);
        try
        {
            Span<ushort> offsets = buffer.GetSpan();
            reader.ReadUInt16Into(offsets);
            var entries = new LookupEntry[count];
            for (var index = 0; index < entries.Length; ++index)
            {
                // As in the lookup layout, a zero offset leaves a null entry.
                if (offsets[index] > 0)
                {
                    entries[index] = LookupEntry.Read(reader, tableOffset + offsets[index]);
                }
            }
            coverage = CoverageTable.Read(reader, tableOffset + coverageOffset);
            return entries;
        }
        finally
        {
            buffer.Dispose();
        }
    }
    internal static RecordList[] ReadDeviceTables(BigEndianReader reader, long tableOffset, out CoverageTable coverage, out IndexMap backtrackMap, out IndexMap inputMap, out IndexMap lookaheadMap) {
        ushort coverageOffset = reader.ReadUInt16Value();
        ushort backtrackOffset = reader.ReadUInt16Value();
        ushort inputOffset = reader.ReadUInt16Value();
        ushort lookaheadOffset = reader.ReadUInt16Value();
        ushort count = reader.ReadEnumUInt16();
        // With a zero count the method returns the empty array and reads no offsets.
        var records = System.Array.Empty<RecordList>();
        if (count != 0)
        {
            var offsets = new ushort[count];
            for (var index = 0; index < count; ++index)
            {
                offsets[index] = reader.ReadUInt16Value();
            }
            records = new RecordList[count];
            for (var index = 0; index < records.Length; ++index)
            {
                if (offsets[index] > 0)
                {
                    records[index] = RecordList.Read(reader, tableOffset + offsets[index]);
                }
            }
        }
        // The four header tables are read after the records, each at tableOffset plus its own
        // offset, with no zero-offset check.
        coverage = CoverageTable.Read(reader, tableOffset + coverageOffset);
        backtrackMap = IndexMap.Read(reader, tableOffset + backtrackOffset);
        inputMap = IndexMap.Read(reader, tableOffset + inputOffset);
        lookaheadMap = IndexMap.Read(reader, tableOffset + lookaheadOffset);
        return records;
    }
    internal static BranchRef[] ReadSequenceTables(BigEndianReader reader, long tableOffset, out CoverageTable[] backtrackCoverages, out CoverageTable[] inputCoverages, out CoverageTable[] lookaheadCoverages) {
        // Each of the three coverage groups is a count followed by that many offsets, in
        // backtrack, input and lookahead order, then the branch count and records. Coverages are
        // resolved only after the whole header is consumed.
        ushort backtrackCount = reader.ReadEnumUInt16();
        ushort[] backtrackOffsets = reader.ReadUInt16Array(backtrackCount);
        ushort inputCount = reader.ReadEnumUInt16();
        ushort[] inputOffsets = reader.ReadUInt16Array(inputCount);
        ushort lookaheadCount = reader.ReadEnumUInt16();
        ushort[] lookaheadOffsets = reader.ReadUInt16Array(lookaheadCount);
        ushort branchCount = reader.ReadEnumUInt16();
        BranchRef[] branches = BranchRef.ReadArray(reader, branchCount);
        backtrackCoverages = CoverageTable.ReadMany(reader, tableOffset, backtrackOffsets);
        inputCoverages = CoverageTable.ReadMany(reader, tableOffset, inputOffsets);
        lookaheadCoverages = CoverageTable.ReadMany(reader, tableOffset, lookaheadOffsets);
        return branches;
    }
}
