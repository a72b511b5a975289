/*
 * Builds a ColorMapper from a subtable at a given offset: format 1 yields a PairAdjustment and any
 * other format an EmptyRule. PairAdjustment keeps a coverage record and one ValueRecord per entry,
 * each of which can give an entry and an exit anchor. PositionPair joins the glyph at index to the
 * next one so that the first glyph's exit anchor meets the second glyph's entry anchor. It then
 * records in the attach chain which glyph hangs off which, and ReverseChain first turns around any
 * chain the new child already had.
 */
namespace GemBox.Imaging;

internal static class SubtableReader {
    public static ColorMapper ReadSubtable(BigEndianReader reader, long offset, ColorMapperOptions options) {
        // Seeks to the absolute offset so the format word is read from the subtable's start, and
        // Read later adds this same offset to the coverage offset.
        reader.Seek(offset, System.IO.SeekOrigin.Begin);
        ColorMapper mapper;
        if (reader.ReadUInt16() == 1) {
            mapper = PairAdjustment.Read(reader, offset, options);
        } else {
            mapper = new EmptyRule();
        }
        return mapper;
    }

    internal sealed class PairAdjustment: ColorMapper {
        private readonly Record coverage;
        private readonly ValueRecord[] records;
        public PairAdjustment(Record coverage, ValueRecord[] records, ColorMapperOptions options): base(options) {
            this.coverage = coverage;
            this.records = records;
        }
        /// <summary>
        /// Expects the reader just past the format word. Every header is read before any value
        /// record because each ValueRecord is built from its matching header, and the coverage
        /// record is read last at offset plus coverageOffset.
        /// </summary>
        public static PairAdjustment Read(BigEndianReader reader, long offset, ColorMapperOptions options) {
            ushort coverageOffset = reader.ReadOffset();
            ushort count = reader.ReadUInt16();
            RecordHeader[] headers = new RecordHeader[count];
            for (int i = 0; i < count; i++) {
                headers[i] = new RecordHeader(reader, offset);
            }
            var values = new ValueRecord[count];
            for (int i = 0; i < count; i++) {
                values[i] = new ValueRecord(reader, offset, headers[i]);
            }
            return new PairAdjustment(Record.ReadRecord(reader, offset + coverageOffset), values, options);
        }
        public override bool PositionPair(ElementProcessor processor, Frame2 frame, EntryListBase entries, MatchScope scope, int index, int count) {
            // Needs the glyph at index and the one after it, and a glyph id of 0 on either side
            // ends the match with nothing changed.
            if (count <= 1) {
                return false;
            }
            var firstGlyph = entries[index].GetGlyphId();
            if (firstGlyph == 0) {
                return false;
            }
            int nextIndex = index + 1;
            var secondGlyph = entries[nextIndex].GetGlyphId();
            if (secondGlyph == 0) {
                return false;
            }
            // The entry anchor comes from the second glyph's record and the exit anchor from the
            // first glyph's record; an index outside records or a missing anchor returns false
            // before any position is touched.
            int entryIndex = this.coverage.GetIndex(secondGlyph);
            if (entryIndex < 0 || entryIndex >= this.records.Length) {
                return false;
            }
            ValueFormat entryAnchor = this.records[entryIndex].GetEntry();
            if (entryAnchor == null) {
                return false;
            }
            int exitIndex = this.coverage.GetIndex(firstGlyph);
            if (exitIndex < 0 || exitIndex >= this.records.Length) {
                return false;
            }
            ValueFormat exitAnchor = this.records[exitIndex].GetExit();
            if (exitAnchor == null) {
                return false;
            }
            GlyphPosition first = entries[index];
            GlyphPosition second = entries[nextIndex];
            PointPair2 exitPoint = exitAnchor.Resolve(processor, first, entries);
            PointPair2 entryPoint = entryAnchor.Resolve(processor, second, entries);
            bool vertical = RuleMatcher2.IsVertical(first.GetFlags(), entries.Context().GetDirection());
            if (!vertical) {
                if (first.GetRunDirection() == 0) {
                    // With run direction 0, exit X 500 and zero offsets, the first advance becomes
                    // 500; an entry X of 20 then takes 20 off the second glyph's advance and X
                    // offset, so its entry point lands on that pen position.
                    first.GetPosition().SetXAdvance(exitPoint.GetX() + first.GetPosition().GetXOffset());
                    var delta = entryPoint.GetX() + second.GetPosition().GetXOffset();
                    second.GetPosition().SetXAdvance(second.GetPosition().GetXAdvance() - delta);
                    second.GetPosition().SetXOffset(second.GetPosition().GetXOffset() - delta);
                } else {
                    // Other run directions swap the roles: the first glyph is pulled back by its
                    // exit point and the second glyph's advance ends at its entry point.
                    var delta = exitPoint.GetX() + first.GetPosition().GetXOffset();
                    first.GetPosition().SetXAdvance(first.GetPosition().GetXAdvance() - delta);
                    first.GetPosition().SetXOffset(first.GetPosition().GetXOffset() - delta);
                    second.GetPosition().SetXAdvance(entryPoint.GetX() + second.GetPosition().GetXOffset());
                }
            } else if (first.GetRunDirection() == 0) {
                first.GetPosition().SetYAdvance(exitPoint.GetY() + first.GetPosition().GetYOffset());
                var delta = entryPoint.GetY() + second.GetPosition().GetYOffset();
                second.GetPosition().SetYAdvance(second.GetPosition().GetYAdvance() - delta);
                second.GetPosition().SetYOffset(second.GetPosition().GetYOffset() - delta);
            } else {
                var delta = exitPoint.GetY() + first.GetPosition().GetYOffset();
                first.GetPosition().SetYAdvance(first.GetPosition().GetYAdvance() - delta);
                first.GetPosition().SetYOffset(first.GetPosition().GetYOffset() - delta);
                second.GetPosition().SetYAdvance(entryPoint.GetY() + second.GetPosition().GetYOffset());
            }
            // The second glyph hangs off the first unless the options say right to left. Then the
            // first glyph hangs off the second and the cross-axis delta keeps its sign.
            int childIndex = index, parentIndex = nextIndex;
            // With entry Y 100 and exit Y 40, deltaY is 60; without RightToLeft it becomes -60 and
            // is stored as the second glyph's Y offset in horizontal text.
            int deltaX = entryPoint.GetX() - exitPoint.GetX();
            int deltaY = entryPoint.GetY() - exitPoint.GetY();
            if ((this.GetOptions() & ColorMapperOptions.RightToLeft) != ColorMapperOptions.RightToLeft) {
                int swap = childIndex;
                childIndex = parentIndex;
                parentIndex = swap;
                deltaX = -deltaX;
                deltaY = -deltaY;
            }
            bool horizontal = !vertical;
            // Runs before the child gets its new link, so any forward chain the child already had
            // is reversed rather than left to form a loop.
            ReverseChain(entries, index, childIndex, horizontal, parentIndex);
            GlyphPosition child = entries[childIndex];
            // The link is a relative distance, so a second glyph attached to the first stores -1.
            child.SetAttachChain(parentIndex - childIndex);
            if (horizontal) {
                child.GetPosition().SetYOffset(deltaY);
            } else {
                child.GetPosition().SetXOffset(deltaX);
            }
            GlyphPosition parent = entries[parentIndex];
            // If the parent already links back to the child by the same distance, its link is
            // cleared so the two never point at each other.
            if (parent.GetAttachChain() == -child.GetAttachChain()) {
                parent.SetAttachChain(0);
            }
            return true;
        }
        /// <summary>
        /// Follows only positive links and clears each one. Recursion reaches the far end first,
        /// then each target takes the negated cross-axis offset of the glyph before it and a link
        /// back to it, and the walk stops at parentIndex.
        /// </summary>
        private static void ReverseChain(EntryListBase entries, int start, int index, bool horizontal, int parentIndex) {
            GlyphPosition current = entries[index];
            int chain = current.GetAttachChain();
            if (chain <= 0) {
                return;
            }
            current.SetAttachChain(0);
            int next = index + chain;
            if (next == parentIndex) {
                return;
            }
            ReverseChain(entries, start, next, horizontal, parentIndex);
            GlyphPosition target = entries[next];
            if (horizontal) {
                target.GetPosition().SetYOffset(-current.GetPosition().GetYOffset());
            } else {
                target.GetPosition().SetXOffset(-current.GetPosition().GetXOffset());
            }
            target.SetAttachChain(-chain);
        }
    }
}
