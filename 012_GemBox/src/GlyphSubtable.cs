/*
 * Maps code points to glyph ids with the segment layout of cmap format 4. ParseSubtables reads one
 * format 4 body, turns its parallel arrays into CmapSegment values plus a trailing glyph id array,
 * and builds one GlyphSubtable per source entry, all sharing those same arrays. TryGetGlyph scans
 * the segments in order and uses the first one whose range holds the code point.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

internal sealed class GlyphSubtable(ushort baseFlags, FontHeader header, ushort encodingId, GlyphSubtable.CmapSegment[] segments, ushort[] glyphIds) : CmapSubtableBase(header, encodingId, 4)
{
    private readonly CmapSegment[] segments = segments;

    private readonly ushort[] glyphIds = glyphIds;

    private readonly ushort baseFlags = baseFlags;

    public CmapSegment[] Segments() => this.segments;
    
    public ushort[] GlyphIds() => this.glyphIds;
    
    public ushort BaseFlags() => this.baseFlags;

    public override bool TryGetGlyph(CodePointSource source, out ushort glyphId)
    {
        var codePoint = (int)source.jex();
        foreach (ref readonly var segment in this.Segments().AsSpan())
        {
            if (segment.EndCode() >= codePoint && segment.StartCode() <= codePoint)
            {
                if (segment.Kind() == 0)
                {
                    // Delta mapping: the sum is cast to ushort and wraps modulo 65536, so code
                    // point 0xFFFF with offset 1 gives glyph 0.
                    glyphId = (ushort)(codePoint + segment.Offset());
                    return true;
                }
                else
                {
                    var offset = (segment.Kind() / 2) + (codePoint - segment.StartCode());
                    // Kind holds the range offset in bytes, counted from the segment's own slot in
                    // the range offset array, so subtracting the segment count and adding the
                    // segment index gives an index into the glyph id array; with 4 segments,
                    // segment 2 with kind 8, start 0x41 and code point 0x43 gives 4 + 2 - 4 + 2 =
                    // 4.
                    var index = offset - this.Segments().Length + segment.GlyphBase();
                    var ids = this.GlyphIds();
                    if (index < 0 || index >= ids.Length)
                    {
                        glyphId = default(ushort);
                        return false;
                    }
                    // A stored 0 stays 0 without the offset and still returns true; any other id
                    // gets the offset added with the same ushort wrap.
                    glyphId = ids[index] == 0 ? (ushort)0 : (ushort)(ids[index] + segment.Offset());
                    return true;
                }
            }
        }
        glyphId = default(ushort);
        return false;
    }

    /// <exclude/>
    public override IEnumerable<int> EnumerateCodePoints() =>
        this.Segments().SelectMany(segment => Enumerable.Range(segment.StartCode(), segment.EndCode() - segment.StartCode() + 1));

    /// <summary>
    /// Parses segment mappings for Format 4.
    /// </summary>
    public static IEnumerable<GlyphSubtable> ParseSubtables(IEnumerable<SourceEntry> entries, BigEndianReader reader)
    {
        var length = reader.anfz();
        var language = reader.anfz();
        var segCountX2 = reader.anfz();
        // The three binary search fields are skipped because lookups scan the segments linearly.
        _ = reader.anfz();
        _ = reader.anfz();
        _ = reader.anfz();
        var segCount = segCountX2 / 2;

        using var endCodeBuffer = new PooledBuffer4<ushort>(segCount);
        var endCodes = endCodeBuffer.GetSpan();
        reader.angb(endCodes);
        // Skips the reserved word between the end code and start code arrays.
        _ = reader.anfz();
        using var startCodeBuffer = new PooledBuffer4<ushort>(segCount);
        var startCodes = startCodeBuffer.GetSpan();
        reader.angb(startCodes);
        using var deltaBuffer = new PooledBuffer4<short>(segCount);
        var deltas = deltaBuffer.GetSpan();
        reader.ange(deltas);
        using var rangeOffsetBuffer = new PooledBuffer4<ushort>(segCount);
        var rangeOffsets = rangeOffsetBuffer.GetSpan();
        reader.angb(rangeOffsets);
        // Bytes taken by the header, the reserved word and the four arrays; the rest of length
        // holds glyph ids, so length 64 with 4 segments leaves (64 - 48) / 2 = 8 ids, and a
        // smaller length gives 0.
        var size = 16 + (segCount * 8);
        var glyphCount = Math.Max(0, (length - size) / 2);
        var ids = reader.angb(glyphCount);
        // Copies the pooled spans into segments before the buffers are returned at the end of the
        // method.
        var parsedSegments = CmapSegment.FromSpans(endCodes, startCodes, deltas, rangeOffsets);
        var subtables = new List<GlyphSubtable>();
        foreach (var entry in entries)
        {
            // The language value becomes the baseFlags of each subtable.
            subtables.Add(new GlyphSubtable(language, entry.aole(), entry.aolf(), parsedSegments, ids));
        }
        return subtables;
    }

    internal readonly struct CmapSegment(ushort glyphBase, ushort endCode, ushort startCode, short offset, ushort kind)
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ushort glyphBase = glyphBase;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly short offset = offset;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ushort endCode = endCode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ushort kind = kind;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ushort startCode = startCode;

        public ushort GlyphBase() => this.glyphBase;

        public short Offset() => this.offset;

        public ushort EndCode() => this.endCode;

        public ushort Kind() => this.kind;

        public ushort StartCode() => this.startCode;
        
        public static CmapSegment[] FromSpans(ReadOnlySpan<ushort> endCodes, ReadOnlySpan<ushort> startCodes, ReadOnlySpan<short> deltas, ReadOnlySpan<ushort> rangeOffsets)
        {
            var count = endCodes.Length;
            var result = new CmapSegment[count];
            for (ushort i = 0; i < count; i++)
            {
                var start = startCodes[i];
                var end = endCodes[i];
                var delta = deltas[i];
                var rangeOffset = rangeOffsets[i];
                // The loop index is stored as GlyphBase, which TryGetGlyph needs for the range
                // offset arithmetic.
                result[i] = new CmapSegment(i, end, start, delta, rangeOffset);
            }
            return result;
        }
    }
}
