/*
 * Parses offset-linked records from a big-endian reader: a coverage offset and a list of set
 * offsets relative to the table start, each set holding offsets to contour records relative to
 * that set. Read visits the sets and contours by seeking, reads the coverage table last, and keeps
 * the results in read-only structs.
 */
using System.Buffers;
using System.Diagnostics;
using System.IO;

internal sealed class GlyphTable : LayoutStage
	{
	private readonly GlyphSet[] glyphSets;
	private readonly CoverageTable coverage;

	private GlyphTable(GlyphSet[] glyphSets, CoverageTable coverage, EffectContext context) : base(context)
		{
		this.glyphSets = glyphSets;
		this.coverage = coverage;
		}

	/// <summary>
	/// The reader must sit on the coverage-offset field; offset is the absolute position that set
	/// and coverage offsets are added to.
	/// </summary>
	public static GlyphTable Read(BigEndianReader reader, long offset, EffectContext context)
		{
		GlyphSet[] sets;
		ushort coverageOffset = reader.ReadUInt16Value(), setCount = reader.ReadEnumUInt16();

		using (var setOffsetsBuffer = new PooledSpanBuffer<ushort>(setCount))
			{
			var setOffsets = setOffsetsBuffer.GetSpan();
			// All set offsets are read before any seek, since seeking moves the reader away from
			// the offset list.
			reader.ReadUInt16Into(setOffsets);
				{
				sets = new GlyphSet[setCount];
				for (int setIndex = 0; setIndex < sets.Length; setIndex++)
					{
					long setOffset = offset + setOffsets[setIndex];

					reader.SeekTo(setOffset, SeekOrigin.Begin);
					ushort contourCount = reader.ReadEnumUInt16();

					using (var contourOffsetsBuffer = new PooledSpanBuffer<ushort>(contourCount))
						{
						var contourOffsets = contourOffsetsBuffer.GetSpan();
						reader.ReadUInt16Into(contourOffsets);
							{
							var contours = new GlyphContour[contourCount];

							for (int contourIndex = 0; contourIndex < contours.Length; contourIndex++)
								{
								reader.SeekTo(setOffset + contourOffsets[contourIndex], SeekOrigin.Begin);
								ushort flags = reader.ReadEnumUInt16();
								ushort pointCount = reader.ReadEnumUInt16();
								// One fewer value than the stored count is read, so a count of 3
								// yields two entries.
								ushort[] points = reader.ReadUInt16Array(pointCount - 1);

								contours[contourIndex] = new GlyphContour(flags, points);
								}
							sets[setIndex] = new GlyphSet(contours);
							}
						}
					}

				CoverageTable coverage = CoverageTable.Read(reader, offset + coverageOffset);

				return new GlyphTable(sets, coverage, context);
				}
			}
		}

	internal readonly struct GlyphContour
		{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ushort flags;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ushort[] points;

		public GlyphContour(ushort flags, ushort[] points)
			{
			this.flags = flags;
			this.points = points;
			}

		public ushort GetFlags() => flags;

		public ushort[] GetPoints() => points;
		}

	internal readonly struct GlyphSet
		{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly GlyphContour[] contours;

		public GlyphSet(GlyphContour[] contours) => this.contours = contours;

		public GlyphContour[] GetContours() => contours;
		}
	}
