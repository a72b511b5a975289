/*
 * Reads a glyph substitution subtable whose coverage tables sit at offsets from its start, then
 * swaps one glyph for another when that glyph and its neighbours fall in those coverages. Read
 * builds the immutable instance once. GetSubstitution is then called for each target position: it
 * checks the target, the glyphs before it and the glyphs after it, and picks the replacement by
 * the target's coverage index.
 */
using System;

internal sealed class ChainedContextSubstitution : EffectBase
{
	private readonly ushort[] substitutes;

	private readonly CharMapBase2 coverage;

	private readonly CharMapBase2[] backtrackCoverages;

	private readonly CharMapBase2[] lookaheadCoverages;

	private ChainedContextSubstitution(ushort[] substitutes, CharMapBase2 coverage, CharMapBase2[] backtrackCoverages, CharMapBase2[] lookaheadCoverages, LoadOptions2 options)
		: base(options)
	{
		this.substitutes = substitutes;
		this.coverage = coverage;
		this.backtrackCoverages = backtrackCoverages;
		this.lookaheadCoverages = lookaheadCoverages;
	}

	/// <summary>
	/// Fields come in stream order: coverage offset, backtrack count and offsets, lookahead count
	/// and offsets, then substitute count and glyph ids. Offsets are relative to pos, the subtable
	/// start. The pooled offset buffers are released in finally blocks, the inner one first, even
	/// when a coverage read throws.
	/// </summary>
	public static ChainedContextSubstitution Read(BinaryStreamReader reader, long pos, LoadOptions2 options)
	{
		ushort coverageOffset = reader.ReadOffset16();
		ushort backtrackCount = reader.ReadUInt16();
		PooledBuffer2<ushort> backtrackBuffer = new PooledBuffer2<ushort>(backtrackCount);
		try
		{
			Span<ushort> backtrackOffsets = backtrackBuffer.GetSpan();
			reader.ReadUInt16Array(backtrackOffsets);
			ushort lookaheadCount = reader.ReadUInt16();
			PooledBuffer2<ushort> lookaheadBuffer = new PooledBuffer2<ushort>(lookaheadCount);
			try
			{
				Span<ushort> lookaheadOffsets = lookaheadBuffer.GetSpan();
				reader.ReadUInt16Array(lookaheadOffsets);
				ushort substituteCount = reader.ReadUInt16();
				ushort[] substituteGlyphs = reader.ReadUInt16Array((int)substituteCount);
				CharMapBase2 matchCoverage = CharMapBase2.ReadCoverage(reader, pos + coverageOffset);
				CharMapBase2[] backtrack = CharMapBase2.ReadCoverages(reader, pos, (ReadOnlySpan<ushort>)backtrackOffsets);
				CharMapBase2[] lookahead = CharMapBase2.ReadCoverages(reader, pos, (ReadOnlySpan<ushort>)lookaheadOffsets);
				return new ChainedContextSubstitution(substituteGlyphs, matchCoverage, backtrack, lookahead, options);
			}
			finally
			{
				lookaheadBuffer.Release();
			}
		}
		finally
		{
			backtrackBuffer.Release();
		}
	}

	public override bool GetSubstitution(Element7 element, ClipState clip, BlendSettings glyphs, DrawableNode node, int targetIndex, int glyphCount)
	{
		ushort num = glyphs[targetIndex].GetGlyphId();
		if (num == 0)
		{
			return false;
		}
		if (coverage.GetCoverageIndex(num) < 0)
		{
			return false;
		}
		// Backtrack coverage i is tested against the glyph i+1 places before the target. With
		// target 5 and two backtrack coverages, glyph 4 is checked and then glyph 3. A glyph id of
		// 0 fails the match on every side.
		for (int i = 0; i < backtrackCoverages.Length; i++)
		{
			ushort glyph = glyphs[targetIndex - 1 - i].GetGlyphId();
			if (glyph == 0 || backtrackCoverages[i].GetCoverageIndex(glyph) < 0)
			{
				return false;
			}
		}

		for (int num5 = 0; num5 < lookaheadCoverages.Length; num5++)
		{
			ushort num3 = glyphs[targetIndex + 1 + num5].GetGlyphId();
			if (num3 == 0 || lookaheadCoverages[num5].GetCoverageIndex(num3) < 0)
			{
				return false;
			}
		}

		bool substituted = false;
		int coverageIndex = coverage.GetCoverageIndex(num);
		// The replacement is the substitute at the target's coverage index. An index past the end
		// of the substitutes array leaves the glyph unchanged and returns false.
		if (coverageIndex < substitutes.Length)
		{
			glyphs.Replace(targetIndex, substitutes[coverageIndex]);
			substituted = true;
		}

		return substituted;
	}
}
