/*
 * Holds a font's character-to-glyph subtables, sorted so Windows subtables are tried first, then
 * Unicode, then Macintosh, then any other platform. Lookup takes the first subtable that yields a
 * nonzero glyph. When a variation selector is given, format 14 subtables may replace that glyph
 * with a variant. Read parses the header and records, groups records sharing an offset so each
 * subtable body is parsed once, and dispatches on the format number. The sorted list of covered
 * code points is built on first request and cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class CmapCollection : TableBase
{
    private CodePoint[] codePoints;
    private readonly GlyphMap[] subtables;
    private readonly SubtableFormat14[] variationSubtables = Array.Empty<SubtableFormat14>();

    public CmapCollection(IEnumerable<GlyphMap> subtables)
    {
        // OrderBy is a stable sort, so subtables of the same platform keep their read order.
        this.subtables = subtables.OrderBy(subtable => GetPlatformOrder(subtable.GetTable())).ToArray();
        variationSubtables = GetSubtables().OfType<SubtableFormat14>().ToArray();
    }

    internal GlyphMap[] GetSubtables()
    {
        return subtables;
    }

    private static int GetPlatformOrder(CharacterTable table)
    {
        int order;
        switch (table)
        {
            case CharacterTable.Windows:
                order = 0;
                break;
            case CharacterTable.Unicode:
                order = 1;
                break;
            case CharacterTable.Macintosh:
                order = 2;
                break;
            default:
                // Unknown platforms get int.MaxValue and so sort after all known ones.
                order = int.MaxValue;
                break;
        }

        return order;
    }

    public bool TryMapWithVariation(CodePoint codePoint, CodePoint? selector, out ushort glyph, out bool isVariation)
    {
        isVariation = false;
        // A variant is sought only when the base code point maps to a glyph; otherwise the result
        // is false even if a selector is given.
        if (TryGetGlyph(codePoint, out glyph))
        {
            if (selector.HasValue && variationSubtables.Length != 0)
            {
                foreach (var subtable in variationSubtables)
                {
                    ushort variant = subtable.GetVariantGlyph(codePoint, glyph, selector.Value);
                    // A zero from GetVariantGlyph means that subtable has no variant, so the
                    // search moves on; the first nonzero variant wins.
                    if (variant > 0)
                    {
                        glyph = variant;
                        isVariation = true;
                        return true;
                    }
                }
            }

            return true;
        }

        return false;
    }

    private bool TryGetGlyph(CodePoint codePoint, out ushort glyph)
    {
        foreach (var subtable in GetSubtables())
        {
            // Glyph 0 counts as unmapped, so lookup falls through to the next subtable.
            if (subtable.TryGetGlyph(codePoint, out glyph) && glyph > 0)
            {
                return true;
            }
        }

        glyph = 0;
        return false;
    }

    public IReadOnlyList<CodePoint> GetCodePoints()
    {
        if (codePoints != null)
        {
            return codePoints;
        }

        // The set drops codes listed by several subtables before they are sorted ascending.
        var codes = new HashSet<int>();
        foreach (int code in GetSubtables().SelectMany(subtable => subtable.EnumerateCodes()))
        {
            codes.Add(code);
        }

        return codePoints = codes.OrderBy(code => code).Select(code => new CodePoint(code)).ToArray();
    }

    public static CmapCollection Read(OpenTypeReader font)
    {
        using (ByteReader reader = font.GetTableReader(StringTable.GetLabel(-535594588)))
        {
            return Read(reader);
        }
    }

    public static CmapCollection Read(ByteReader reader)
    {
        // The first 16-bit field is read and discarded; the second is the record count.
        reader.ReadUInt16();
        ushort count = reader.ReadUInt16();
        var records = new SegmentRecord[count];
        for (int i = 0; i < count; i++)
        {
            records[i] = SegmentRecord.Read(reader);
        }

        var maps = new List<GlyphMap>(count);
        // Records that point at the same offset share one subtable body, so the whole group is
        // handed to the format reader.
        foreach (IGrouping<uint, SegmentRecord> group in records.GroupBy(record => record.GetOffset()))
        {
            long offset = group.Key;
            // Subtable offsets are taken from the start of the reader, since Seek uses
            // SeekOrigin.Begin.
            reader.Seek(offset, SeekOrigin.Begin);
            ushort format = reader.ReadUInt16();
            // Formats other than 0, 4, 12 and 14 are skipped without error and add no map.
            switch (format)
            {
                case 0:
                    maps.AddRange(SubtableFormat0.ReadFrom(group, reader));
                    break;
                case 4:
                    maps.AddRange(GlyphRangeTable.ReadFormat(group, reader));
                    break;
                case 12:
                    maps.AddRange(SubtableFormat12.ReadFrom(group, reader));
                    break;
                case 14:
                    // Only the format 14 reader also receives the subtable's own offset.
                    maps.AddRange(SubtableFormat14.ReadFrom(group, reader, offset));
                    break;
            }
        }

        return new CmapCollection(maps);
    }
}
