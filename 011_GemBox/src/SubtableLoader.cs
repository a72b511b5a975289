/*
 * Reads pair-adjustment subtables and applies them to a glyph run. LoadSubtable dispatches on the
 * 16-bit format: format 1 keeps explicit glyph pairs for each covered first glyph, format 2 looks
 * up values by the classes of both glyphs, and other formats yield SkipRenderer. Both Apply
 * methods look at the glyph at index and the one after it. They give up when count is below two or
 * either glyph id is 0. On a match they adjust both glyphs through LookupMatcher.ApplyGlyphOffsets
 * and return true.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal static partial class SubtableLoader
{
	public static FillRendererBase LoadSubtable(BinaryStreamReader reader, long offset, LoadOptions2 options)
	{
		reader.Seek(offset, SeekOrigin.Begin);
		ushort format = reader.ReadUInt16();

		switch (format)
		{
			case 0x0001: return PairPositioningSubtable.Read(reader, offset, options);
			case 0x0002: return ClassPairSubtable.Read(reader, offset, options);
			default: return new SkipRenderer();
		}
	}

	internal sealed partial class PairPositioningSubtable : FillRendererBase
	{
		private readonly CharMapBase2 coverage;
		/// <summary>
		/// Parallel to coverage: the coverage index of a first glyph selects the PairSet at the
		/// same position.
		/// </summary>
		private readonly PairSet[] pairSets;

		public PairPositioningSubtable(
			CharMapBase2 coverage,
			PairSet[] pairSets,
			LoadOptions2 options) : base(options)
		{
			this.coverage = coverage;
			this.pairSets = pairSets;
		}

		public override bool Apply(Element7 element, LookupProcessor processor, GlyphRunList glyphs, DrawableNode node, int index, int count)
		{
			if (count <= 1)
				return false;

			ushort firstGlyph = glyphs[index].GetGlyphId();
			if (firstGlyph == 0)
				return false;

			// For example, if the first glyph is the third covered glyph, coverageIndex is 2 and
			// pairSets[2] lists the second glyphs that pair with it.
			int coverageIndex = coverage.IndexOf(firstGlyph);
			if (coverageIndex > -1)
			{
				PairSet pairSet = pairSets[coverageIndex];
				ushort secondGlyph = glyphs[index + 1].GetGlyphId();
				if (secondGlyph == 0)
					return false;

				if (pairSet.TryGetPair(secondGlyph, out ShapeLookupPair pair))
				{
					ValueRecord2 firstValue = pair.GetFirst();
					LookupMatcher.ApplyGlyphOffsets(glyphs, index, firstValue);
					ValueRecord2 secondValue = pair.GetSecond();
					LookupMatcher.ApplyGlyphOffsets(glyphs, index + 1, secondValue);
					return true;
				}
			}

			return false;
		}

		internal sealed class PairSet
		{
			private readonly ShapeLookupPair[] pairs;

			private PairSet(ShapeLookupPair[] pairs)
			{
				this.pairs = pairs;
			}

			/// <summary>
			/// Reads a 16-bit pair count at offset, then that many pair records in order, each
			/// using the two value formats. A count of 0 gives a set that never matches.
			/// </summary>
			public static PairSet Read(BinaryStreamReader reader, long offset, ValueFormat firstFormat, ValueFormat secondFormat)
			{
				reader.Seek(offset, SeekOrigin.Begin);
				ShapeLookupPair[] pairs = new ShapeLookupPair[(int) reader.ReadUInt16()];

				for (int i = 0; i < pairs.Length; i++)
					pairs[i] = new ShapeLookupPair(reader, firstFormat, secondFormat);

				return new PairSet(pairs);
			}

			/// <summary>
			/// A linear search that returns the first record whose id equals the second glyph.
			/// </summary>
			public bool TryGetPair(ushort secondGlyph, [NotNullWhen(true)] out ShapeLookupPair pair)
			{
				foreach (ShapeLookupPair entry in pairs)
				{
					if (entry.GetId() == secondGlyph)
					{
						pair = entry;
						return true;
					}
				}

				pair = default;
				return false;
			}
		}
	}

	internal sealed partial class ClassPairSubtable : FillRendererBase
	{
		private readonly CharMapBase2 coverage;
		/// <summary>
		/// Indexed by the class of the first glyph, and each ItemArray is then indexed by the class
		/// of the second glyph.
		/// </summary>
		private readonly ItemArray[] classRecords;
		private readonly ClassDefinition firstClassDefinition;
		private readonly ClassDefinition secondClassDefinition;

		public ClassPairSubtable(
			CharMapBase2 coverage,
			ItemArray[] classRecords,
			ClassDefinition firstClassDefinition,
			ClassDefinition secondClassDefinition,
			LoadOptions2 options) : base(options)
		{
			this.coverage = coverage;
			this.classRecords = classRecords;
			this.firstClassDefinition = firstClassDefinition;
			this.secondClassDefinition = secondClassDefinition;
		}

		public override bool Apply(Element7 element, LookupProcessor processor, GlyphRunList glyphs, DrawableNode node, int index, int count)
		{
			if (count <= 1)
				return false;

			ushort firstGlyph = glyphs[index].GetGlyphId();
			if (firstGlyph == 0)
				return false;

			// Coverage only decides whether the lookup happens. Unlike format 1, the coverage
			// index is not used; the first glyph's class is used instead.
			if (coverage.IndexOf(firstGlyph) > -1)
			{
				int firstClass = firstClassDefinition.GetClass(firstGlyph);
				ushort secondGlyph = glyphs[index + 1].GetGlyphId();
				if (secondGlyph == 0)
					return false;

				int secondClass = secondClassDefinition.GetClass(secondGlyph);
				// For example, classes 1 and 3 select item 3 of classRecords[1]. Any covered first
				// glyph followed by a non-zero glyph gets values, so this path always returns
				// true.
				ClassPairValues values = classRecords[firstClass].GetItems()[secondClass];
				ValueRecord2 firstValue = values.GetFirst();
				LookupMatcher.ApplyGlyphOffsets(glyphs, index, firstValue);
				ValueRecord2 secondValue = values.GetSecond();
				LookupMatcher.ApplyGlyphOffsets(glyphs, index + 1, secondValue);
				return true;
			}

			return false;
		}
	}
}
