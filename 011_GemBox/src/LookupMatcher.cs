/*
 * Static helpers for glyph lookups. They match runs of glyphs against ids, classes or coverage
 * tables, run nested lookups at positions inside a matched span, place marks, apply value
 * adjustments to glyph bounds and read glyph class flags. All the matchers go through
 * MatchSequence, which moves a shared GlyphCursor by an offset and, after its comparison loop,
 * returns the cursor to where it started. This lets the chain matchers test backtrack, input and
 * lookahead from the same anchor one after another.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal static class LookupMatcher {
	/// <summary>
	/// Upright orientation always counts, while mixed orientation counts only for glyphs whose
	/// vertical orientation is None or TransformUpright.
	/// </summary>
	public static bool IsUpright(GlyphId glyph, TextOrientation orientation) {
		if (OrientationHelper.IsUpright(orientation))
			return true;
		else if (OrientationHelper.IsMixed(orientation) && GlyphId.GetVerticalOrientation(glyph) is VerticalOrientation.None or VerticalOrientation.TransformUpright)
			return true;
		return false;
	}
	/// <summary>
	/// Multiplies in long so that large inputs cannot overflow, then clamps to 16384..1073741823.
	/// Example: 10 gives 640, which is raised to 16384, and 1000 gives 64000.
	/// </summary>
	public static int ClampBuffer64(int value) => (int) Math.Min(Math.Max(value * 64L, 16384), 1073741823);
	/// <summary>
	/// Same clamp with a factor of 1024: 10 gives 10240, which is raised to 16384, and 20 gives
	/// 20480.
	/// </summary>
	public static int ClampBuffer1024(int value) => (int) Math.Min(Math.Max(value * 1024L, 16384), 1073741823);
	/// <summary>
	/// Each record restarts the cursor at start, moves it sequenceIndex steps and runs its lookup
	/// on the rest of the span. The result is true if any lookup reported a change.
	/// </summary>
	public static bool ApplyNestedLookups(Element7 font, ClipState lookupList, DrawableNode node, LoadOptions2 options, Record[] records, BlendSettings buffer, int start, int length) {
		bool applied = false;
		int count = buffer.Count;
		GlyphCursor cursor = new(font, buffer, start, options);
		foreach (Record record in records) {
			ushort sequenceIndex = record.GetSequenceIndex(), lookupIndex = record.GetLookupIndex();
			cursor.SetIndex(start);
			cursor.Advance(sequenceIndex);
			PositioningLookup lookup = lookupList.GetTable().GetLookups()[lookupIndex];
			applied |= lookup.Apply(font, lookupList, buffer, node, cursor.GetIndex(), length - (cursor.GetIndex() - start));
			// A lookup can change the glyph count, so length is adjusted by the difference to keep
			// later records inside the span. Example: a count of 10 that drops to 8 shrinks length
			// by 2, and growth by 1 enlarges it by 1.
			if (buffer.Count != count) {
				length -= count - buffer.Count;
				count = buffer.Count;
			}
		}
		return applied;
	}
	/// <summary>
	/// Same loop over a GlyphRunList, but it does not track glyph count changes, so length stays as
	/// passed in.
	/// </summary>
	public static bool ApplyNestedLookups(Element7 font, LookupProcessor processor, DrawableNode node, LoadOptions2 options, Record[] records, GlyphRunList glyphs, int start, int length) {
		bool applied = false;
		GlyphCursor cursor = new(font, glyphs, start, options);
		foreach (Record record in records) {
			ushort sequenceIndex = record.GetSequenceIndex(), lookupIndex = record.GetLookupIndex();
			cursor.SetIndex(start);
			cursor.Advance(sequenceIndex);
			ProgramRecord lookup = processor.GetLookups().GetItems()[lookupIndex];
			applied |= lookup.AnyEntryMatches(font, processor, glyphs, node, cursor.GetIndex(), length - (cursor.GetIndex() - start));
		}
		return applied;
	}
	/// <summary>
	/// A glyph matches only if one of its entries comes from node and is dirty, and its format code
	/// equals the id.
	/// </summary>
	public static bool MatchWithMarkFilter(GlyphCursor cursor, DrawableNode node, ushort offset, ushort[] glyphIds, Span<int> indices) => MatchSequence(offset, glyphIds, cursor, (ushort glyphId, FrameState2 glyph) => {
		if (!IsEntryActive(glyph.GetEntries(), node))
			return false;
		return glyphId == glyph.GetFormatCode();
	 }, indices);
	private static bool IsEntryActive(List<PendingEntry> entries, DrawableNode node) {
		foreach (PendingEntry entry in entries)
			if (entry.GetSource() == node && entry.IsDirty())
				return true;
		return false;
	}
	public static bool MatchGlyphSequence(GlyphCursor cursor, int offset, ushort[] glyphIds) => MatchSequence(offset, glyphIds, cursor, (ushort glyphId, FrameState2 glyph) => glyphId == glyph.GetFormatCode(), default);
	public static bool MatchGlyphSequenceWithClass(GlyphCursor cursor, int offset, ushort[] classes, ClassDefinition classDefinition) => MatchSequence(offset, classes, cursor, (ushort glyphClass, FrameState2 glyph) => glyphClass == classDefinition.GetClass(glyph.GetFormatCode()), default);
	public static bool MatchCoverageSequence(GlyphCursor cursor, CharMapBase2[] coverages, int offset) => MatchSequence(offset, coverages, cursor, (CharMapBase2 coverage, FrameState2 glyph) => coverage.GetCoverageIndex(glyph.GetFormatCode()) >= 0, default);
	/// <summary>
	/// Backtrack is read at minus its length, input from +1, and lookahead right after the input;
	/// empty parts are skipped. Example: 2 backtrack glyphs and 3 input glyphs put the lookahead at
	/// offset 4.
	/// </summary>
	public static bool MatchInputSequence(GlyphCursor cursor, ChainRule rule) {
		if (rule.GetBacktrack().Length != 0 && !MatchGlyphSequence(cursor, -rule.GetBacktrack().Length, rule.GetBacktrack()))
			return false;
		if (rule.GetInput().Length != 0 && !MatchGlyphSequence(cursor, +1, rule.GetInput()))
			return false;
		if (rule.GetLookahead().Length != 0 && !MatchGlyphSequence(cursor, +1 + rule.GetInput().Length, rule.GetLookahead()))
			return false;
		return true;
	}
	public static bool MatchSequenceWithClasses(GlyphCursor cursor, ChainClassRule rule, ClassDefinition inputClasses, ClassDefinition backtrackClasses, ClassDefinition lookaheadClasses) {
		if (rule.GetBacktrack().Length != 0 && !MatchGlyphSequenceWithClass(cursor, -rule.GetBacktrack().Length, rule.GetBacktrack(), backtrackClasses))
			return false;
		if (rule.GetInput().Length != 0 && !MatchGlyphSequenceWithClass(cursor, +1, rule.GetInput(), inputClasses))
			return false;
		if (rule.GetLookahead().Length != 0 && !MatchGlyphSequenceWithClass(cursor, +1 + rule.GetInput().Length, rule.GetLookahead(), lookaheadClasses))
			return false;
		return true;
	}
	/// <summary>
	/// Fails early when the backtrack would start before index 0, or when input and lookahead
	/// together exceed remaining. Example: index 1 with 2 backtrack items returns false before any
	/// cursor is built. Unlike in the chain rules, input here starts at offset 0.
	/// </summary>
	public static bool MatchContextRules(Element7 font, LoadOptions2 options, GlyphRun2 glyphs, int index, int remaining, CharMapBase2[] input, CharMapBase2[] backtrack, CharMapBase2[] lookahead) {
		if (index - backtrack.Length < 0 || input.Length + lookahead.Length > remaining)
			return false;
		GlyphCursor cursor = new(font, glyphs, index, options);
		if (!MatchCoverageSequence(cursor, backtrack, -backtrack.Length))
			return false;
		if (!MatchCoverageSequence(cursor, input, 0))
			return false;
		if (!MatchCoverageSequence(cursor, lookahead, input.Length))
			return false;
		return true;
	}
	/// <summary>
	/// Sets the mark's left and top to the base anchor minus the mark anchor, using the resolved
	/// row for left and the column for top. The base index is then stored as the mark's offset.
	/// </summary>
	public static void PositionAttachedGlyph(Element7 font, GlyphRunList glyphs, int markIndex, Destination baseAnchor, MarkAnchorRecord markRecord, int baseIndex) {
		FrameState2 baseGlyph = glyphs[baseIndex];
		CellPosition basePosition = baseAnchor.Resolve(font, baseGlyph, glyphs);
		FrameState2 markGlyph = glyphs[markIndex];
		CellPosition markPosition = markRecord.GetAnchor().Resolve(font, markGlyph, glyphs);
		markGlyph.GetBounds().SetLeft(basePosition.GetRow() - markPosition.GetRow());
		markGlyph.GetBounds().SetTop(basePosition.GetColumn() - markPosition.GetColumn());
		markGlyph.SetOffset(baseIndex);
	}
	public static void ApplyGlyphOffsets(GlyphRunList glyphs, int index, ValueRecord2 value) {
		FrameState2 glyph = glyphs[index];
		LayoutRect widthBounds = glyph.GetBounds();
		widthBounds.SetWidth(widthBounds.Width() + value.GetXAdvance());
		LayoutRect heightBounds = glyph.GetBounds();
		heightBounds.SetHeight(heightBounds.Height() + value.GetYAdvance());
		int xPlacement = value.GetXPlacement();
		// For a right-to-left glyph in horizontal text, the x advance is subtracted from the
		// placement. Example: a placement of 10 and an advance of 4 shift left by 6.
		if (glyph.GetFormat() == CellFormat.RightToLeft && OrientationHelper.IsHorizontal(glyphs.GetOptions().GetOrientation()))
			xPlacement -= value.GetXAdvance();
		LayoutRect leftBounds = glyph.GetBounds();
		leftBounds.SetLeft(leftBounds.Left() + xPlacement);
		LayoutRect topBounds = glyph.GetBounds();
		topBounds.SetTop(topBounds.Top() + value.GetYPlacement());
	}
	public static bool IsMarkGlyph(Element7 font, ushort glyphId, FrameState2 glyph) {
		// When the font has no class for the glyph, its status decides whether it is a mark;
		// otherwise the font class must be MarkGlyph.
		if (!font.TryGetGlyphClass(glyphId, out GlyphClass? glyphClass))
			return GlyphId.IsMark(glyph.GetStatus());
		if (glyphClass.GetValueOrDefault() != GlyphClass.MarkGlyph)
			return false;
		return true;
	}
	/// <summary>
	/// When the font has a class, each flag comes from that class, and the mark attach class comes
	/// from the font or else stays 0. Without a class, the status decides whether the glyph is a
	/// mark, every non-mark is a base, and a repeat above 1 makes it a ligature.
	/// </summary>
	public static GlyphClassFlags GetGlyphClassFlags(Element7 font, ushort glyphId, FrameState2 glyph) {
		bool isMark, isBase, isLigature;
		ushort markAttachClass = 0;
		if (font.TryGetGlyphClass(glyphId, out GlyphClass? glyphClass)) {
			isMark = glyphClass.GetValueOrDefault() == GlyphClass.MarkGlyph;
			isBase = glyphClass.GetValueOrDefault() == GlyphClass.BaseGlyph;
			isLigature = glyphClass.GetValueOrDefault() == GlyphClass.LigatureGlyph;
			if (font.TryGetMarkAttachClass(glyphId, out GlyphClass? attachClass))
				markAttachClass = (ushort) attachClass;
		} else {
			isMark = GlyphId.IsMark(glyph.GetStatus());
			isBase = !isMark;
			isLigature = glyph.GetRepeat() > 1;
		}
		return new(isMark, isBase, isLigature, markAttachClass);
	}
	/// <summary>
	/// Compares at most 64 items, and matched must equal items.Length, so a longer sequence never
	/// matches. A negative position returns false at once. Indices are written only when the span
	/// is exactly 64 long, so the default empty span skips recording.
	/// </summary>
	private static bool MatchSequence<T>(int offset, T[] items, GlyphCursor cursor, Func<T, FrameState2, bool> matches, Span<int> indices) {
		int start = cursor.GetIndex(), position = cursor.Advance(offset);
		GlyphRun2 glyphs = cursor.GetGlyphInfos();
		if (position < 0)
			return false;
		int matched = 0;
		for (; matched < items.Length && matched < 64 && position < glyphs.Count; position = cursor.Next(), ++matched) {
			if (!matches(items[matched], glyphs[position]))
				break;
			if (indices.Length == 64)
				indices[matched] = cursor.GetIndex();
		}
		cursor.SetIndex(start);
		return matched == items.Length;
	}
}
