/*
 * Parses a cmap subtable that maps selector keys to glyph ranges and to explicit glyph-to-value
 * mappings. These are reached through LookupCoverage; the ordinary cmap lookup here always misses
 * and reports no keys. ReadTables is an iterator, so nothing is read until enumeration begins. At
 * that point the whole subtable is parsed once, and one CoverageTable is yielded per cmap record,
 * all sharing one selector dictionary. The header is read from the reader's current position, and
 * later offsets are relative to the offset argument.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class CoverageTable : CmapSubtable
{
    private sealed class CoverageRanges
    {
        private readonly List<int> rangeStarts = new List<int>();

        private readonly List<int> rangeEnds = new List<int>();

        private readonly Dictionary<int, ushort> valueMap = new Dictionary<int, ushort>();

        public CoverageRanges()
        {
        }

        public List<int> GetRangeStarts()
        {
            return rangeStarts;
        }

        public List<int> GetRangeEnds()
        {
            return rangeEnds;
        }

        public Dictionary<int, ushort> GetValueMap()
        {
            return valueMap;
        }
    }

    private readonly Dictionary<int, CoverageRanges> selectors;

    private CoverageTable(Dictionary<int, CoverageRanges> selectors, CharacterEncodingPlatform platform, ushort encoding)
        : base(platform, encoding, 5)
    {
        this.selectors = selectors;
    }

    public static IEnumerable<CoverageTable> ReadTables(IEnumerable<CmapRecord> records, BinaryStreamReader reader, long offset)
    {
        // The first header value is read and discarded; the next one is the record count.
        reader.bkqk();
        uint count = reader.bkqk();
        Dictionary<int, CoverageRanges> selectors = new Dictionary<int, CoverageRanges>();
        List<int> keys = new List<int>();
        List<uint> rangeOffsets = new List<uint>();
        List<uint> mappingOffsets = new List<uint>();
        // All header records are read up front, because the range and mapping reads below seek
        // away from the record list.
        for (uint i = 0; i < count; i++)
        {
            keys.Add(reader.bkqj());
            rangeOffsets.Add(reader.bkqk());
            mappingOffsets.Add(reader.bkqk());
        }
        for (int i = 0; i < keys.Count; i++)
        {
            CoverageRanges ranges = new CoverageRanges();
            // A zero offset means this part is absent, which leaves that list or map empty.
            if (rangeOffsets[i] != 0)
            {
                reader.bkpr(offset + rangeOffsets[i], SeekOrigin.Begin);
                uint rangeCount = reader.bkqk();
                for (uint j = 0; j < rangeCount; j++)
                {
                    int start = reader.bkqj();
                    ranges.GetRangeStarts().Add(start);
                    // Each end is stored as start plus the length just read, and the lookup later
                    // treats it as exclusive.
                    ranges.GetRangeEnds().Add(start + reader.bkps());
                }
            }
            if (mappingOffsets[i] != 0)
            {
                reader.bkpr(offset + mappingOffsets[i], SeekOrigin.Begin);
                uint mappingCount = reader.bkqk();
                for (uint j = 0; j < mappingCount; j++)
                {
                    int key = reader.bkqj();
                    ushort value = reader.bkqc();
                    ranges.GetValueMap().Add(key, value);
                }
            }
            // A repeated selector key makes Dictionary.Add throw ArgumentException. A repeated
            // glyph key within a mapping list does the same.
            selectors.Add(keys[i], ranges);
        }
        foreach (CmapRecord record in records)
        {
            yield return new CoverageTable(selectors, record.bick(), record.bicl());
        }
    }

    public override bool __nf4e966bacf76fcb3b49296c1(GlyphId glyph, out ushort result)
    {
        result = 0;
        return false;
    }

    public override IEnumerable<int> GetKeys()
    {
        return Array.Empty<int>();
    }

    public ushort LookupCoverage(GlyphId glyph, ushort defaultValue, GlyphId selector)
    {
        // An unknown selector yields 0. Otherwise an explicit mapping takes precedence, and any
        // other glyph yields defaultValue.
        if (selectors.TryGetValue(selector.bosu(), out var ranges))
        {
            if (ranges.GetValueMap().TryGetValue(glyph.bosu(), out var value))
            {
                return value;
            }
            for (int i = 0; i < ranges.GetRangeStarts().Count; i++)
            {
                if (glyph.bosu() >= ranges.GetRangeStarts()[i] && glyph.bosu() < ranges.GetRangeEnds()[i])
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }
        return 0;
    }
}
