/*
 * Parses a list of glyph sets plus a coverage map, and replaces a covered glyph with the first
 * glyph of the set at its coverage index. Read collects the set offsets, seeks to each set, reads
 * its length-prefixed glyphs, and reads the coverage map last.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class ClassSubstitution : ProcessorBase
{
	private readonly ClassSubstitution.GlyphArray[] alternates;

	private readonly CharacterMapBase coverage;

	private ClassSubstitution(ClassSubstitution.GlyphArray[] alternates, CharacterMapBase coverage, ParseContext2 context) : base(context)
	{
		this.alternates = alternates;
		this.coverage = coverage;
	}

	public static ClassSubstitution Read(ByteReader reader, long position, ParseContext2 context)
	{
		ushort coverageOffset = reader.las();
		ushort count = reader.lar();
		// The offsets live in a pooled buffer, which the finally block disposes whether parsing
		// succeeds or throws.
		PooledBuffer3<ushort> buffer = new PooledBuffer3<ushort>(count);
		try
		{
			Span<ushort> offsets = buffer.GetSpan();
			reader.lat(offsets);
			ClassSubstitution.GlyphArray[] sets = new ClassSubstitution.GlyphArray[(int)count];
			for (int i = 0; i < sets.Length; i++)
			{
				// Each offset is relative to position, the start of this table, not to the
				// reader's current location.
				reader.lag(position + offsets[i], SeekOrigin.Begin);
				ushort length = reader.lar();
				sets[i] = new ClassSubstitution.GlyphArray(reader.lat((int)length));
			}
			CharacterMapBase coverage = CharacterMapBase.bdss(reader, position + coverageOffset);
			return new ClassSubstitution(sets, coverage, context);
		}
		finally
		{
			buffer.Dispose();
		}
	}

	public override bool __n3add947860237bff1d49fd24(ShapingContext shapingContext, ByteSource source, GlyphRun3 glyphs, FourCharCode feature, int index, int count)
	{
		ushort glyph = glyphs[index].acyg();
		// Glyph 0 is never substituted.
		if (glyph == 0)
		{
			return false;
		}
		int coverageIndex = coverage.__n57a21857d151de08f85a09ce(glyph);
		// -1 means the glyph is not covered. Any index from 0 up selects the matching set, and
		// true reports that a replacement was made.
		if (coverageIndex > -1)
		{
			glyphs.axmh(index, alternates[coverageIndex].GetValues()[0]);
			return true;
		}
		return false;
	}

	internal readonly struct GlyphArray
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ushort[] values;

		public GlyphArray(ushort[] values)
		{
			this.values = values;
		}

		public ushort[] GetValues()
		{
			return values;
		}
	}
}
