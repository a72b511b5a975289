/*
 * Reads a lookup subtable at a given offset and applies it during glyph shaping. ParseLut reads
 * the leading 16-bit format: format 1 is decoded by MarkAttachmentSubtable.Read, which reads a
 * header and follows each offset from the same base, and any other format gives an EmptySubtable.
 * TryApply attaches a mark glyph to an anchor on the nearest preceding non-mark glyph.
 */
using System;
using System.IO;

static class LutParser
{
	public static LookupSubtable ParseLut(ByteReader reader, long baseOffset, ParseContext2 context)
	{
		reader.Seek(baseOffset, SeekOrigin.Begin);

		LookupSubtable subtable;
		if (reader.ReadUInt16() == 1)
		{
			// Read continues from just after the format field, so the seek and the format read
			// must come first.
			subtable = MarkAttachmentSubtable.Read(reader, baseOffset, context);
		}
		else
		{
			subtable = new EmptySubtable();
		}

		return subtable;
	}

	internal sealed class MarkAttachmentSubtable : LookupSubtable
	{
		private readonly CharacterMapBase markCoverage;
		private readonly CharacterMapBase ligatureCoverage;
		private readonly ClassDefinition markArray;
		private readonly GlyphDirectory ligatureArray;

		public MarkAttachmentSubtable(CharacterMapBase markCoverage, CharacterMapBase ligatureCoverage, ClassDefinition markArray, GlyphDirectory ligatureArray, ParseContext2 context) : base(context)
		{
			this.markCoverage = markCoverage;
			this.ligatureCoverage = ligatureCoverage;
			this.markArray = markArray;
			this.ligatureArray = ligatureArray;
		}

		public static MarkAttachmentSubtable Read(ByteReader reader, long baseOffset, ParseContext2 context)
		{
			// Header fields are read in their stored order; the offsets count from baseOffset, the
			// start of the subtable, not from the current position.
			ushort markCoverageOffset = reader.ReadOffset16();
			ushort ligatureCoverageOffset = reader.ReadOffset16();
			ushort markClassCount = reader.ReadUInt16();
			ushort markArrayOffset = reader.ReadOffset16();
			ushort ligatureArrayOffset = reader.ReadOffset16();

			CharacterMapBase markCoverage = CharacterMapBase.ReadAt(reader, baseOffset + markCoverageOffset);
			CharacterMapBase ligatureCoverage = CharacterMapBase.ReadAt(reader, baseOffset + ligatureCoverageOffset);
			ClassDefinition markArray = new ClassDefinition(reader, baseOffset + markArrayOffset);
			GlyphDirectory ligatureArray = new GlyphDirectory(reader, baseOffset + ligatureArrayOffset, markClassCount);

			return new MarkAttachmentSubtable(markCoverage, ligatureCoverage, markArray, ligatureArray, context);
		}

		public override bool TryApply(ShapingContext context, GlyphLayout layout, AnnotationCollection glyphs, FourCharCode feature, int index, int count)
		{
			int ligatureIndex;
			GlyphInfo2 ligatureGlyph, markGlyph;

			ushort markGlyphId = glyphs[index].GetGlyphId();
			if (markGlyphId == 0)
			{
				return false;
			}

			// A negative index means the glyph is not covered by this subtable.
			int markIndex = this.markCoverage.ReadRecord(markGlyphId);
			if (markIndex < 0)
			{
				return false;
			}

			ligatureIndex = index;
			GlyphInfo2 previous;
			// Walks backward past mark glyphs; it stops at the first non-mark glyph, or ends at -1
			// when there is none before index.
			while ((ligatureIndex = ligatureIndex - 1) >= 0)
			{
				previous = glyphs[ligatureIndex];
				if (!GlyphHelpers.IsMarkGlyph(context, previous.GetGlyphId(), previous))
				{
					break;
				}
			}

			if (ligatureIndex < 0)
			{
				return false;
			}

			ushort ligatureGlyphId = glyphs[ligatureIndex].GetGlyphId();
			int ligatureCoverageIndex = this.ligatureCoverage.ReadRecord(ligatureGlyphId);
			if (ligatureCoverageIndex < 0)
			{
				return false;
			}

			LigatureAttach ligatureAttach = this.ligatureArray.GetGlyphs()[ligatureCoverageIndex];
			markGlyph = glyphs[index];
			ligatureGlyph = glyphs[ligatureIndex];

			// Uses the mark's own component when both glyphs share a nonzero ligature id, clamped
			// to the component count; otherwise it uses the last component. For example, mark
			// component 3 on a 2-component glyph gives index 1, and an unrelated mark on a
			// 3-component glyph gives index 2.
			int componentIndex = ligatureGlyph.GetLigatureId() > 0 && ligatureGlyph.GetLigatureId() == markGlyph.GetLigatureId() && markGlyph.GetLigatureComponent() > 0
				? Math.Min(markGlyph.GetLigatureComponent(), ligatureGlyph.GetComponentCount()) - 1
				: ligatureGlyph.GetComponentCount() - 1;

			ClassRecord markRecord = this.markArray.GetBlocks()[markIndex];
			// The anchor is chosen by the mark's class within the selected component record.
			Glyph anchor = ligatureAttach.GetComponentRecords()[componentIndex].GetAnchors()[(int)markRecord.GetMarkClass()];
			GlyphHelpers.AttachAnchor(context, glyphs, index, anchor, markRecord, ligatureIndex);
			return true;
		}
	}
}
