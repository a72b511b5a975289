/*
 * Reads a subtable with a coverage offset, a count, and count offsets relative to tableOffset,
 * each pointing to a length-prefixed list of ushort values. The coverage table is read last.
 * TryPlace looks up the glyph at the given index in the coverage table and replaces it with the
 * first value of the matching set.
 */
using System.Diagnostics;

internal sealed class LookupTable4 : LayoutStage
{
	/// <summary>
	/// Indexed by the coverage index that CoverageTable returns.
	/// </summary>
	private readonly LookupTable4.ValueSet[] valueSets;

	private readonly CoverageTable coverage;

	private LookupTable4(LookupTable4.ValueSet[] valueSets, CoverageTable coverage, EffectContext context) : base(context)
	{
		this.valueSets = valueSets;
		this.coverage = coverage;
	}

	public static LookupTable4 Read(BigEndianReader reader, long tableOffset, EffectContext context)
	{
		int index;

		ushort coverageOffset = reader.ReadUInt16Value();
		ushort count = reader.ReadEnumUInt16();

		System.Span<ushort> offsets;

		LookupTable4.ValueSet[] sets;

		//Subtable Offset Array
		PooledSpanBuffer<ushort> offsetBuffer = new PooledSpanBuffer<ushort>(count);

		// The finally block returns the pooled offset buffer even when a read throws.
		try
		{
			offsets = offsetBuffer.GetSpan();

			//Get offsets:
			reader.ReadUInt16Into(offsets);

			sets = new LookupTable4.ValueSet[count];

			for (index = 0; index < sets.Length; index++)
			{
				// Each offset is added to tableOffset, and the reader seeks there to read that
				// set's count and values.
				reader.SeekTo(tableOffset + offsets[index], System.IO.SeekOrigin.Begin);
				ushort valueCount = reader.ReadEnumUInt16();

				sets[index] = new LookupTable4.ValueSet(reader.ReadUInt16Array(valueCount));
			}

			// The coverage table is read only after all sets, from its own position relative to
			// tableOffset.
			CoverageTable coverageTable = CoverageTable.Read(reader, tableOffset + coverageOffset);

			return new LookupTable4(sets, coverageTable, context);
		}
		finally
		{
			offsetBuffer.Dispose();
		}
	}

	public override bool TryPlace(GlyphContext context, GlyphLayoutReader layoutReader, GlyphSequence glyphs, CaptureSet captures, int index, int count)
	{
		ushort glyphId = glyphs[index].GetGlyphId();

		// Glyph id 0 is never replaced.
		if (glyphId == 0)
		{
			return false;
		}

		// The result is −1 when the glyph is not covered.
		int coverageIndex = this.coverage.GetCoverageIndex(glyphId);

		if (coverageIndex > -1)
		{
			// Only the first value of the matched set is used.
			glyphs.ReplaceGlyph(index, this.valueSets[coverageIndex].GetValues()[0]);
			return true;
		}

		return false;
	}

	internal readonly struct ValueSet
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]

		private readonly ushort[] values;
		public ValueSet(ushort[] values)
		{
			this.values = values;
		}

		public ushort[] GetValues()
		{
			return this.values;
		}
	}
}
