/*
 * Reads a substitution table made of a coverage table and a set of glyph lists. When asked about
 * one glyph in a run, it replaces that glyph with the first glyph of the list that the coverage
 * table assigns to it. Load reads the header, follows each list offset, then reads the coverage.
 * The override does the per-glyph lookup.
 */
using System;
using System.Diagnostics;
using System.IO;

sealed class GlyphSubstitution : EffectBase
{
	readonly GlyphList[] glyphLists;
	readonly CharMapBase2 coverage;

	GlyphSubstitution(GlyphList[] glyphLists, CharMapBase2 coverage, LoadOptions2 options)
		: base(options)
	{
		this.glyphLists = glyphLists;
		this.coverage = coverage;
	}

	public static GlyphSubstitution Load(BinaryStreamReader reader, long start, LoadOptions2 options)
	{
		ushort coverageOffset = reader.bkqd();
		ushort count = reader.bkqc();

		// The offsets live in a pooled buffer, which the finally block returns even if a seek or
		// read throws.
		var buffer = new PooledBuffer2<ushort>(count);
		try
		{
			Span<ushort> offsets = buffer.auvc();
			reader.bkqe(offsets);

			var glyphLists = new GlyphList[count];
			for (int i = 0; i < glyphLists.Length; i++)
			{
				// Each offset is relative to start, the table's beginning, not to the reader's
				// current position.
				reader.bkpr(start + offsets[i], SeekOrigin.Begin);

				var length = reader.bkqc();
				glyphLists[i] = new GlyphList(reader.bkqe((int)length));
			}

			var coverage = CharMapBase2.bkkv(reader, start + coverageOffset);
			return new GlyphSubstitution(glyphLists, coverage, options);
		}
		finally
		{
			buffer.auvd();
		}
	}

	public override bool __nb3d2fadd9a60c3d52f7a1eb4(Element7 element, ClipState clip, BlendSettings settings, DrawableNode node, int index, int count)
	{
		ushort glyph = settings[index].bjez();

		// Glyph 0 is never substituted; the method reports false.
		if (glyph == 0)
			return false;

		// A negative coverage index means the glyph is not covered, so nothing is replaced.
		int coverageIndex = coverage.__n1886d1bfd510e6abe88ee92c(glyph);
		if (coverageIndex > -1)
		{
			settings.awaw(index, glyphLists[coverageIndex].GetGlyphs()[0]);
			return true;
		}
		else
			return false;
	}

	internal readonly struct GlyphList
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ushort[] glyphs;

		public GlyphList(ushort[] glyphs)
		{
			this.glyphs = glyphs;
		}

		public ushort[] GetGlyphs()
		{
			return this.glyphs;
		}
	}
}
