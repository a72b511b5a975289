/// <summary>
/// Reads a lookup subtable at a given offset and chooses its type from a leading 16-bit-style value
/// read by lar(): 1 gives a MarkAttachmentSubtable and anything else an EmptySubtable. The mark
/// attachment subtable reads five header fields, follows their offsets relative to the subtable
/// start, and later attaches a mark glyph to the nearest preceding base glyph through an anchor.
/// </summary>
static class LookupReader
{
    public static LookupSubtable Read(ByteReader reader, long offset, ParseContext2 context)
    {
        // Seeking to the subtable start matters because the format value and all later header
        // fields are read in sequence from here.
        reader.lag(offset, System.IO.SeekOrigin.Begin);
        LookupSubtable subtable;
        if (reader.lar() == 1)
        {
            subtable = LookupReader.MarkAttachmentSubtable.Parse(reader, offset, context);
        }
        else
        {
            subtable = new EmptySubtable();
        }
        return subtable;
    }

    sealed internal class MarkAttachmentSubtable : LookupSubtable
    {
        public MarkAttachmentSubtable(CharacterMapBase markCoverage, CharacterMapBase baseCoverage, ClassDefinition markArray, RecordTable2 baseArray, ParseContext2 context)
        : base(context)
        {
            this.markCoverage = markCoverage;
            this.baseCoverage = baseCoverage;
            this.markArray = markArray;
            this.baseArray = baseArray;
        }
    
        public static LookupReader.MarkAttachmentSubtable Parse(ByteReader reader, long offset, ParseContext2 context)
        {
            // Header order is mark coverage offset, base coverage offset, mark class count, mark
            // array offset and base array offset. Each offset is added to the subtable start, so
            // the same offset in two subtables points to different data.
            var markCoverageOffset = reader.las();
            var baseCoverageOffset = reader.las();
            var markClassCount = reader.lar();
            var markArrayOffset = reader.las();
            var baseArrayOffset = reader.las();
            var markCoverage = CharacterMapBase.bdss(reader, offset + markCoverageOffset);
            var baseCoverage = CharacterMapBase.bdss(reader, offset + baseCoverageOffset);
            var markArray = new ClassDefinition(reader, offset + markArrayOffset);
            // The base array is read with the mark class count, matching the lookup by mark class
            // in TryApply.
            var baseArray = new RecordTable2(reader, offset + baseArrayOffset, markClassCount);
            return new MarkAttachmentSubtable(markCoverage, baseCoverage, markArray, baseArray, context);
        }
    
        public sealed override bool TryApply(ShapingContext context, GlyphLayout layout, AnnotationCollection glyphs, FourCharCode feature, int index, int limit)
        {
            int baseIndex;
            GlyphInfo2 glyph;
            var markGlyph = glyphs[index].acyg();
            // Glyph id 0 is never attached.
            if (markGlyph == 0)
            {
                return false;
            }
            var markCoverageIndex = this.markCoverage.__n57a21857d151de08f85a09ce(markGlyph);
            // A mark not listed in the mark coverage is left alone, and false lets other subtables
            // try.
            if (markCoverageIndex == -1)
            {
                return false;
            }
            baseIndex = index;
            // The scan walks backwards from the mark and skips glyphs that are marks or have a
            // positive aczc(). For example, with glyphs [base, mark1, mark2] and index 2, position
            // 1 is skipped and baseIndex stops at 0.
            while (--baseIndex >= 0)
            {
                glyph = glyphs[baseIndex];
                if (!GlyphHelpers.IsMarkGlyph(context, glyph.acyg(), glyph) && glyph.aczc() <= 0)
                {
                    break;
                }
            }
            // If no base precedes the mark, baseIndex ends at -1 and nothing is applied.
            if (baseIndex < 0)
            {
                return false;
            }
            var baseGlyph = glyphs[baseIndex].acyg();
            var baseCoverageIndex = this.baseCoverage.__n57a21857d151de08f85a09ce(baseGlyph);
            if (baseCoverageIndex < 0)
            {
                return false;
            }
            // The mark's record gives its class through zja(), and that class picks the anchor
            // within the base's record, so the class count used when parsing bounds this index.
            var markRecord = this.markArray.rse()[markCoverageIndex];
            var anchor = this.baseArray.GetRecords()[baseCoverageIndex].bdsv()[(int)markRecord.zja()];
            GlyphHelpers.AttachAnchor(context, glyphs, index, anchor, markRecord, baseIndex);
            return true;
        }
    
        private readonly CharacterMapBase markCoverage;
    
        private readonly CharacterMapBase baseCoverage;
    
        private readonly ClassDefinition markArray;
    
        private readonly RecordTable2 baseArray;
    }
}
