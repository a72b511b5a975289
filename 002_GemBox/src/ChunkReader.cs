/*
 * Reads a mark-to-mark positioning subtable from a font byte stream and applies it during glyph
 * shaping. ReadSubtable seeks to the subtable and checks its format number, and ChunkParser.Create
 * reads the header and builds two coverage tables and two record tables. The header offsets are
 * relative to the subtable start. TryApply then attaches the glyph at index to the glyph just
 * before it. This happens only when both glyphs are covered, the earlier one is a mark, and their
 * ids allow the pairing.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

internal static class ChunkReader
{
    public static LookupSubtable ReadSubtable(ByteReader reader, long offset, ParseContext2 context)
    {
        reader.lag(offset, SeekOrigin.Begin);
        LookupSubtable result;
        // Only format 1 is parsed; any other format yields an EmptySubtable instead of an error.
        if (reader.lar() == 1)
        {
            result = ChunkReader.ChunkParser.Create(reader, offset, context);
        }
        else
        {
            result = new EmptySubtable();
        }
        return result;
    }

    internal sealed class ChunkParser : LookupSubtable
    {
        private readonly CharacterMapBase mark1Coverage;

        private readonly CharacterMapBase mark2Coverage;

        private readonly ClassDefinition mark1Records;

        private readonly FrameTable mark2Records;

        public ChunkParser(CharacterMapBase mark1Coverage, CharacterMapBase mark2Coverage, ClassDefinition mark1Records, FrameTable mark2Records, ParseContext2 context) : base(context)
        {
            this.mark1Coverage = mark1Coverage;
            this.mark2Coverage = mark2Coverage;
            this.mark1Records = mark1Records;
            this.mark2Records = mark2Records;
        }

        public static ChunkReader.ChunkParser Create(ByteReader reader, long offset, ParseContext2 context)
        {
            // The five header fields are read in stream order straight after the format number
            // that ReadSubtable consumed. The reader position must therefore not move between the
            // two calls.
            ushort mark1CoverageOffset = reader.las();
            ushort mark2CoverageOffset = reader.las();
            ushort classCount = reader.lar();
            ushort mark1ArrayOffset = reader.las();
            ushort mark2ArrayOffset = reader.las();
            CharacterMapBase mark1Coverage = CharacterMapBase.bdss(reader, offset + mark1CoverageOffset);
            CharacterMapBase mark2Coverage = CharacterMapBase.bdss(reader, offset + mark2CoverageOffset);
            ClassDefinition mark1Records = new ClassDefinition(reader, offset + mark1ArrayOffset);
            // classCount sets the length of each anchor row in the second record table; those rows
            // are indexed below by the first mark's record.
            FrameTable mark2Records = new FrameTable(reader, classCount, offset + mark2ArrayOffset);
            return new ChunkReader.ChunkParser(mark1Coverage, mark2Coverage, mark1Records, mark2Records, context);
        }

        public override bool TryApply(ShapingContext context, GlyphLayout layout, AnnotationCollection glyphs, FourCharCode feature, int index, int count)
        {
            // Glyph id 0 never matches.
            ushort glyphId = glyphs[index].acyg();
            if (glyphId == 0)
            {
                return false;
            }
            int mark1Index = this.mark1Coverage.__n57a21857d151de08f85a09ce(glyphId);
            if (mark1Index == -1)
            {
                return false;
            }
            // Only the glyph directly before index is tried as the base mark, with no search
            // further back. The first glyph in a run therefore never attaches.
            if (index < 1)
            {
                return false;
            }
            int previousIndex = index - 1;
            ushort previousGlyphId = glyphs[previousIndex].acyg();
            GlyphInfo2 previous = glyphs[previousIndex];
            if (!GlyphHelpers.IsMarkGlyph(context, previousGlyphId, previous))
            {
                return false;
            }
            bool flag = false;
            GlyphInfo2 current = glyphs[index];
            // The two marks may combine only if they share the same component id. When that id is
            // positive, their ligature ids must also match. When the ids differ, it is enough for
            // either glyph to have a positive id and a non-positive ligature id.
            if (current.acyy() == previous.acyy())
            {
                if (current.acyy() <= 0)
                {
                    flag = true;
                }
                else if (current.aczc() == previous.aczc())
                {
                    flag = true;
                }
            }
            else if ((current.acyy() > 0 && current.aczc() <= 0) || (previous.acyy() > 0 && previous.aczc() <= 0))
            {
                flag = true;
            }
            if (!flag)
            {
                return false;
            }
            int mark2Index = this.mark2Coverage.__n57a21857d151de08f85a09ce(previousGlyphId);
            if (mark2Index == -1)
            {
                return false;
            }
            // The current glyph's coverage index picks its class record, and the previous glyph's
            // coverage index picks a row of anchors. The record's zja() value then selects the
            // anchor in that row that is passed to AttachAnchor.
            ClassRecord record = this.mark1Records.rse()[mark1Index];
            Glyph anchorsForClass = this.mark2Records.GetFrames()[mark2Index].azqb()[(int)record.zja()];
            GlyphHelpers.AttachAnchor(context, glyphs, index, anchorsForClass, record, previousIndex);
            return true;
        }
    }
}
