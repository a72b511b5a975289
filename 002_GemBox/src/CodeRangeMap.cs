/*
 * Reads a character-to-glyph subtable laid out as OpenType cmap format 4 and answers glyph lookups
 * from it. Read takes the header and the four per-segment arrays through pooled buffers and turns
 * them into CodeRange structs. It reads the remaining words as the glyph index array and builds
 * one map per table entry, all sharing the same segment and glyph arrays. TryGetGlyphId scans
 * those segments in order, and EnumerateIndices lists every code they cover.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CodeRangeMap : TokenBase
{
    private readonly CodeRange[] segments;
    private readonly ushort[] glyphIndexArray;
    private readonly ushort glyphOffset;

    public CodeRangeMap(ushort glyphOffset, PlatformId platformId, ushort encodingId, CodeRange[] segments, ushort[] glyphIndexArray)
        : base(platformId, encodingId, 4)
    {
        this.glyphOffset = glyphOffset;
        this.segments = segments;
        this.glyphIndexArray = glyphIndexArray;
    }

    public CodeRange[] GetSegments()
    {
        return segments;
    }

    public ushort[] GetGlyphIndexArray()
    {
        return glyphIndexArray;
    }

    public ushort GetGlyphOffset()
    {
        return glyphOffset;
    }

    /// <summary>
    /// Returns true for the first segment in array order with startCode &lt;= code &lt;= endCode,
    /// even when the glyph found there is 0, and returns false only when no segment covers the
    /// code.
    /// </summary>
    public override bool TryGetGlyphId(CodePoint glyphCode, out ushort glyphId)
    {
        int glyphCodeInt = glyphCode.agka();

        for (int i = 0; i < GetSegments().Length; i++)
        {
            ref CodeRange segment = ref GetSegments()[i];

            if (segment.GetEndCode() >= glyphCodeInt && segment.GetStartCode() <= glyphCodeInt)
            {
                if (segment.GetIdRangeOffset() != 0)
                {
                    // idRangeOffset is a byte offset counted from the segment's own slot in the
                    // idRangeOffset array, so it is halved to words, then rebased onto
                    // glyphIndexArray by subtracting the segment count and adding the segment's
                    // position. Example: with 4 segments, segment 2, idRangeOffset 8, startCode 65
                    // and code 67, indexOffset is 4 + 2 = 6 and index is 6 - 4 + 2 = 4.
                    long indexOffset = segment.GetIdRangeOffset() / 2 + (glyphCodeInt - segment.GetStartCode());

                    var glyphIndexArray = GetGlyphIndexArray();
                    var index = indexOffset - GetSegments().Length + segment.GetGlyphArrayIndex();

                    // An index outside the array, or a zero entry, maps to glyph 0; a nonzero
                    // entry gets idDelta added and is cut to 16 bits.
                    if (index < 0 || index >= glyphIndexArray.Length)
                        glyphId = 0;
                    else
                        glyphId = glyphIndexArray[index] == 0 ? (ushort)0 : (ushort)(glyphIndexArray[index] + segment.GetIdDelta());
                }
                else
                {
                    // Direct mapping: code plus idDelta, truncated to 16 bits, so in an unchecked
                    // context code 65535 with delta 2 gives glyph 1.
                    glyphId = (ushort)(glyphCodeInt + segment.GetIdDelta());
                }

                return true;
            }
        }

        glyphId = 0;
        return false;
    }

    /// <summary>
    /// Lazily yields each code from startCode to endCode inclusive, segment by segment, so codes in
    /// overlapping segments repeat; a segment whose endCode is more than one below its startCode
    /// makes Enumerable.Range throw when reached.
    /// </summary>
    public override IEnumerable<int> EnumerateIndices()
    {
        return this.GetSegments()
            .SelectMany(segment => Enumerable.Range(segment.GetStartCode(), segment.GetEndCode() - segment.GetStartCode() + 1));
    }

    /// <summary>
    /// Reads in file order starting at the length field, so the sequence of reads must match the
    /// subtable layout exactly.
    /// </summary>
    public static IEnumerable<CodeRangeMap> Read(IEnumerable<TableEntry2> entries, ByteReader reader)
    {
        ushort length = reader.lar();
        ushort glyphOffset = reader.lar();
        ushort segmentCountTimesTwo = reader.lar();
        // Skips the three binary-search helper fields, which the linear lookup does not use.
        reader.lar();
        reader.lar();
        reader.lar();

        // segCountX2 stores twice the segment count; an odd value is rounded down.
        int segmentCount = segmentCountTimesTwo / 2;

        var endCodesBuffer = new PooledBuffer3<ushort>(segmentCount);
        try
        {
            Span<ushort> endCodes = endCodesBuffer.GetSpan();
            reader.lat(endCodes);
            // Skips the reserved pad word between the end code and start code arrays.
            reader.lar();

            var startCodesBuffer = new PooledBuffer3<ushort>(segmentCount);
            try
            {
                Span<ushort> startCodes = startCodesBuffer.GetSpan();
                reader.lat(startCodes);

                var idDeltasBuffer = new PooledBuffer3<short>(segmentCount);
                try
                {
                    Span<short> idDeltas = idDeltasBuffer.GetSpan();
                    reader.law(idDeltas);

                    var idRangeOffsetsBuffer = new PooledBuffer3<ushort>(segmentCount);
                    try
                    {
                        Span<ushort> idRangeOffsets = idRangeOffsetsBuffer.GetSpan();
                        reader.lat(idRangeOffsets);

                        // 14 header bytes, the 2-byte pad and four 2-byte values per segment; for
                        // example 10 segments give 16 + 80 = 96 bytes, and the rest of length
                        // becomes glyph indices, dropping an odd trailing byte.
                        int headerLength = 16 + segmentCount * 8;
                        ushort[] glyphIndexArray = reader.lat((length - headerLength) / 2);

                        // Parse copies the span values into structs, so the pooled buffers can be
                        // returned by the finally blocks while the segments stay valid.
                        CodeRange[] segments = CodeRange.Parse(endCodes, startCodes, idDeltas, idRangeOffsets);

                        var maps = new List<CodeRangeMap>();
                        // Every map gets that entry's kind and generation as platform and encoding
                        // ids but shares the segment and glyph arrays; no entries gives an empty
                        // list after all data was read.
                        foreach (TableEntry2 entry in entries)
                            maps.Add(new CodeRangeMap(glyphOffset, entry.GetKind(), entry.GetGeneration(), segments, glyphIndexArray));

                        return maps;
                    }
                    finally
                    {
                        // The nested finally blocks return each pooled buffer even when a later
                        // read throws.
                        idRangeOffsetsBuffer.Dispose();
                    }
                }
                finally
                {
                    idDeltasBuffer.Dispose();
                }
            }
            finally
            {
                startCodesBuffer.Dispose();
            }
        }
        finally
        {
            endCodesBuffer.Dispose();
        }
    }

    /// <summary>
    /// glyphArrayIndex is the segment's position in the list, which TryGetGlyphId needs to rebase
    /// idRangeOffset.
    /// </summary>
    internal readonly struct CodeRange
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort glyphArrayIndex;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly short idDelta;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort endCode;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort idRangeOffset;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort startCode;

        public CodeRange(ushort glyphArrayIndex, ushort endCode, ushort startCode, short idDelta, ushort idRangeOffset)
        {
            this.glyphArrayIndex = glyphArrayIndex;
            this.endCode = endCode;
            this.startCode = startCode;
            this.idDelta = idDelta;
            this.idRangeOffset = idRangeOffset;
        }

        public ushort GetGlyphArrayIndex()
        {
            return glyphArrayIndex;
        }

        public short GetIdDelta()
        {
            return idDelta;
        }

        public ushort GetEndCode()
        {
            return endCode;
        }

        public ushort GetIdRangeOffset()
        {
            return idRangeOffset;
        }

        public ushort GetStartCode()
        {
            return startCode;
        }

        /// <summary>
        /// All four spans are indexed by position and must be at least as long as endCodes; the
        /// ushort counter stays in range because the count is a halved 16-bit value.
        /// </summary>
        public static CodeRange[] Parse(ReadOnlySpan<ushort> endCodes, ReadOnlySpan<ushort> startCodes, ReadOnlySpan<short> idDeltas, ReadOnlySpan<ushort> idRangeOffsets)
        {
            int count = endCodes.Length;
            var ranges = new CodeRange[count];

            for (ushort index = 0; index < count; index++)
                ranges[index] = new CodeRange(index, endCodes[index], startCodes[index], idDeltas[index], idRangeOffsets[index]);

            return ranges;
        }
    }
}
