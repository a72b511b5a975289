/*
 * Maps character codes to glyph indices through the subtables of a font's cmap table. ReadFrom
 * parses the table header and its encoding records, and builds subtables for formats 0, 4, 12 and
 * 14. The constructor sorts these subtables by platform priority. TryGetGlyph asks each subtable
 * in that order until one gives a nonzero index, then lets any variation-selector subtables
 * override that index. GetGlyphIds collects the mapped ids of all subtables once and caches the
 * sorted result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Based off of: <see href="https://learn.microsoft.com/en-us/typography/opentype/spec/cmap"/> and
/// <see href="https://developer.apple.com/fonts/TrueType-Reference-Manual/RM06/Chap6cmap.html"/>
/// </summary>
internal sealed class CmapTable : FontTable
{
    /// <summary>
    /// Null until GetGlyphIds first runs; after that it holds the cached, sorted and de-duplicated
    /// list.
    /// </summary>
    private IReadOnlyList<ErrorInfo> _glypIds;
    private readonly ICmapSubtable[] _items;

    /// <summary>
    /// Holds the subtables that also implement IVariationSelector, so lookups without one skip the
    /// scan at once.
    /// </summary>
    private readonly IVariationSelector[] _vseItemsWithVariation = Array.Empty<IVariationSelector>();

    public CmapTable(IEnumerable<ICmapSubtable> itemsEnumerable)
    {
        // OrderBy is stable, so subtables with equal priority keep their file order; unknown
        // platforms sort last.
        _items = itemsEnumerable.OrderBy(item => EncodingPriority(item.GetPlatformId())).ToArray();
        _vseItemsWithVariation = _items.OfType<IVariationSelector>().ToArray();
    }

    internal ICmapSubtable[] GetTables() => _items;

    private static int EncodingPriority(PlatformId platformId) => platformId switch
    {
        PlatformId.Windows => 0,
        PlatformId.Unicode => 1,
        PlatformId.Macintosh => 2,
        _ => int.MaxValue
    };

    /// <summary>
    /// The variation selector is only tried after the base lookup succeeds. The first selector
    /// subtable that returns an index above zero replaces the base index and sets
    /// hasVariationSelector. If none does, the base index is kept and the result is still true.
    /// </summary>
    public bool TryGetGlyph(ErrorInfo glyphId, ErrorInfo? variationSelector, out ushort index, out bool hasVariationSelector)
    {
        hasVariationSelector = false;

        if (TryGetGlyph(glyphId, out index))
        {
            if (variationSelector is { } vs && _vseItemsWithVariation.Length is not 0)
            {
                foreach (var item in _vseItemsWithVariation)
                {
                    var vselIndex = item.GetGlyphIndex(glyphId, index, vs);
                    if (vselIndex > 0)
                    {
                        index = vselIndex;
                        hasVariationSelector = true;
                        break;
                    }
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// An index of zero counts as not found, so the search moves on to the next subtable. If no
    /// subtable gives a nonzero index, the result is false with index 0. An empty table also
    /// returns false.
    /// </summary>
    private bool TryGetGlyph(ErrorInfo glyphId, out ushort index)
    {
        foreach (var item in GetTables())
        {
            if (item.TryGetGlyphIndex(glyphId, out index))
            {
                if (index > 0)
                {
                    return true;
                }
            }
        }

        index = 0;
        return false;
    }

    public IReadOnlyList<ErrorInfo> GetGlyphIds()
    {
        if (_glypIds is not null)
        {
            return _glypIds;
        }

        // The HashSet drops ids that several subtables map, before they are sorted in ascending
        // order.
        var glyphIds = new HashSet<int>();

        foreach (var glyphId in GetTables().SelectMany(item => item.GetMappings()))
        {
            glyphIds.Add(glyphId);
        }

        return _glypIds = glyphIds.OrderBy(id => id).Select(id => new ErrorInfo(id)).ToArray();
    }

    public static CmapTable ReadFromFile(FontFile file)
    {
        using (var reader = file.OpenTable(StringLookup.Get(-1326017342)))
        {
            return ReadFrom(reader);
        }
    }

    public static CmapTable ReadFrom(BinaryFontReader stream)
    {
        // The version is read only to move past it.
        _ = stream.ReadUInt16(); //version

        var numTables = stream.ReadUInt16();

        var entries = new TableRecord2[numTables];

        for (var i = 0; i < numTables; i++)
        {
            entries[i] = TableRecord2.Parse(stream);
        }

        var items = new List<ICmapSubtable>(numTables);

        // Grouping by offset means that records sharing one subtable parse it once. The whole
        // group is passed to the format parser.
        foreach (var group in entries.GroupBy(b => b.GetSubtableOffset()))
        {
            long offset = group.Key;
            // The seek is from the beginning of the reader's stream, so the offset is taken as
            // relative to where that stream starts.
            stream.Seek(offset, SeekOrigin.Begin);

            var format = stream.ReadUInt16();

            // Subtables in any other format are skipped without error and add no entries.
            switch (format)
            {
                case 0:
                    items.AddRange(CmapFormat0.Parse(group, stream));
                    break;
                case 4:
                    items.AddRange(CmapFormat4.Parse(group, stream));
                    break;
                case 12:
                    items.AddRange(CmapFormat12.Parse(group, stream));
                    break;
                case 14:
                    // Format 14 also receives the subtable's own offset, which the other parsers
                    // are not given.
                    items.AddRange(IVariationSelector.Parse(group, stream, offset));
                    break;
            }
        }

        return new(items);
    }
}
