/*
 * Maps character codes to glyph indices from the font's cmap table. It reads the table, groups
 * encoding records that share a subtable offset, and parses each subtable by its format. The
 * subtables are kept in platform order: Windows, then Unicode, then Macintosh, then any other
 * platform. A lookup takes the first subtable that gives a nonzero glyph. Format 14 coverage
 * tables can then swap in a variant glyph when a selector is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class CmapTable : ProtectedBase
{
    private GlyphId[] glyphIds;
    private readonly CmapSubtable[] subtables;
    private readonly CoverageTable[] coverageTables = Array.Empty<CoverageTable>();

    public CmapTable(IEnumerable<CmapSubtable> subtables)
    {
        // OrderBy is a stable sort, so subtables with the same platform keep the order in which
        // they were read.
        this.subtables = subtables.OrderBy(subtable => GetPlatformPriority(subtable.GetPlatform())).ToArray();
        // Coverage tables are also kept in the ordered subtable array; this separate copy only
        // serves variant lookups.
        this.coverageTables = this.GetSubtables().OfType<CoverageTable>().ToArray();
    }

    internal CmapSubtable[] GetSubtables()
    {
        return this.subtables;
    }

    private static int GetPlatformPriority(CharacterEncodingPlatform platform)
    {
        switch (platform)
        {
            case CharacterEncodingPlatform.Windows:
                return 0;
            case CharacterEncodingPlatform.Unicode:
                return 1;
            case CharacterEncodingPlatform.Macintosh:
                return 2;
            default:
                return int.MaxValue;
        }
    }

    public bool TryGetGlyph(GlyphId code, GlyphId? selector, out ushort glyph, out bool isVariant)
    {
        isVariant = false;
        if (this.TryGetGlyph(code, out glyph))
        {
            // Variants are only looked up once a base glyph is found. The first coverage table
            // that returns a nonzero glyph wins.
            if (selector.HasValue && this.coverageTables.Length != 0)
            {
                foreach (var table in this.coverageTables)
                {
                    var variant = table.LookupCoverage(code, glyph, selector.Value);
                    if (variant > 0)
                    {
                        glyph = variant;
                        isVariant = true;
                        return true;
                    }
                }
            }

            return true;
        }

        return false;
    }

    private bool TryGetGlyph(GlyphId code, out ushort glyph)
    {
        foreach (var subtable in this.GetSubtables())
        {
            // A mapping to glyph 0 counts as not found, so the search goes on to the next subtable
            // instead of stopping there.
            if (subtable.TryMap(code, out glyph) && glyph > 0)
                return true;
        }

        glyph = 0;
        return false;
    }

    public IReadOnlyList<GlyphId> GetGlyphIds()
    {
        if (this.glyphIds != null)
            return this.glyphIds;

        // The HashSet drops codes that more than one subtable maps. The result is sorted ascending
        // and cached in glyphIds for later calls.
        var codepoints = new HashSet<int>();
        foreach (var codepoint in this.GetSubtables().SelectMany(subtable => subtable.GetKeys()))
            codepoints.Add(codepoint);

        return this.glyphIds = codepoints
            .OrderBy(codepoint => codepoint)
            .Select(codepoint => new GlyphId(codepoint))
            .ToArray();
    }

    public static CmapTable Load(Archive archive)
    {
        using (var reader = archive.OpenTable(StringTable.GetString(-1060724872)))
        {
            return LoadFromStream(reader);
        }
    }

    public static CmapTable LoadFromStream(BinaryStreamReader reader)
    {
        // Skips the table version field.
        reader.ReadUInt16();
        var recordCount = reader.ReadUInt16();
        var records = new CmapRecord[recordCount];
        for (var i = 0; i < recordCount; i++)
            records[i] = CmapRecord.Read(reader);

        var subtables = new List<CmapSubtable>(recordCount);
        // Records that share an offset point to the same subtable, so each subtable is parsed only
        // once for its whole group.
        foreach (var group in records.GroupBy(record => record.GetOffset()))
        {
            long offset = group.Key;
            reader.Seek(offset, SeekOrigin.Begin);
            var format = reader.ReadUInt16();
            // Formats other than 0, 4, 12 and 14 are skipped silently, and their records give no
            // subtables.
            switch (format)
            {
                case 0:
                    subtables.AddRange(Format0Subtable.Read(group, reader));
                    break;
                case 4:
                    subtables.AddRange(Format4Subtable.Read(group, reader));
                    break;
                case 12:
                    subtables.AddRange(Format12Subtable.Read(group, reader));
                    break;
                case 14:
                    subtables.AddRange(CoverageTable.ReadTables(group, reader, offset));
                    break;
            }
        }

        return new CmapTable(subtables);
    }
}
