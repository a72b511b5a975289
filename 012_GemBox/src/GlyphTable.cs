/*
 * Keeps one record per glyph (contour count and bounding box) together with the glyph ids used by
 * composite glyphs, and rebuilds the glyph data from the original bytes when written. ReadGlyph
 * fills a GlyphRecord and appends each composite's component ids to a shared list, recording the
 * slice it used. WriteGlyphs reissues each record's 10-byte header and then copies the glyph body
 * from the source stream, using the offset array held by locaSource. WriteGlyphsWithOffsets copies
 * whole glyphs to a new offset layout. TryGetBounds and the accessor returned by GetAccessor read
 * the records.
 */
using System;

internal sealed class GlyphTable : ac
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private cve accessor;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal GlyphTable.GlyphRecord[] Glyphs;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal System.Collections.Generic.List<ushort> ComponentGlyphIds;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private GlyphTable.LocaSource locaSource;
	public GlyphTable() : base()
	{
	}
	internal static ac Create()
	{
		return new GlyphTable();
	}
	public override uint Tag()
	{
		return 1735162214U;
	}
	protected override bool IsRequired()
	{
		return true;
	}
	public override System.Collections.Generic.IEnumerable<uint> EnumerateTags()
	{
		yield return 1819239265U;
	}
	/// <summary>
	/// The accessor is created on first call and cached, so every later call returns the same
	/// instance.
	/// </summary>
	public cve GetAccessor()
	{
		return accessor ?? (accessor = new GlyphTable.GlyphAccessor(this));
	}
	/// <summary>
	/// The offsets are either halved ushort values or plain uint byte offsets. Because records come
	/// from Glyphs, the offset array must hold Glyphs.Length + 1 entries. The stored header is
	/// skipped with the +10, and only the body bytes are copied. Example with short offsets
	/// [0,10,10,17] (bytes 0,20,20,34): glyph 0 copies 10 bytes from 10 and sets position to 30.
	/// Glyph 1 gets 20−30 &lt; 0, so it is skipped with no header written. Glyph 2 copies 4 bytes
	/// from 30.
	/// </summary>
	internal override uint WriteGlyphs(jd writer, out System.Nullable<uint> checksum)
	{
		using (System.IO.Stream stream = locaSource.afgy())
		{
			long start = stream.Position;
			ushort[] shortOffsets = locaSource.Offsets as ushort[];
			if (shortOffsets != null)
			{
				// The last offset, doubled, is the total byte size of the data.
				writer.grk(((uint)shortOffsets[Glyphs.Length]) << 1);
				uint position = (((uint)shortOffsets[0]) << 1) + 10U;
				for (int index = 0; index < Glyphs.Length; index++)
				{
					uint next = ((uint)shortOffsets[index + 1]) << 1;
					int length = (int)(next - position);
					// An empty glyph, whose next offset equals its own, gives a negative length
					// here. It writes nothing and leaves position unchanged.
					if (length >= 0)
					{
						Glyphs[index].Write(writer);
						stream.Position = start + position;
						writer.gsb(stream, length);
						position = (next + 10U);
					}
				}
			}
			else
			{
				uint[] longOffsets = locaSource.Offsets as uint[];
				if (longOffsets != null)
				{
					writer.grk(longOffsets[Glyphs.Length]);
					uint position = longOffsets[0] + 10U;
					for (int index = 0; index < Glyphs.Length; index++)
					{
						uint next = longOffsets[index + 1];
						int length = (int)(next - position);
						if (length >= 0)
						{
							Glyphs[index].Write(writer);
							stream.Position = start + position;
							writer.gsb(stream, length);
							position = (next + 10U);
						}
					}
				}
			}
		}
		checksum = null;
		return writer.grj();
	}
	/// <summary>
	/// The new offsets give each glyph's length. The bytes are read from the glyph's start in
	/// locaSource's offsets, counted from the stream's current position. Each copy includes the
	/// header, so there is no +10 here. Only glyphs with a positive new length are copied, so empty
	/// entries emit nothing.
	/// </summary>
	internal uint WriteGlyphsWithOffsets(System.Array offsets, System.IO.Stream source, jd writer, out System.Nullable<uint> checksum)
	{
		long start = source.Position;
		ushort[] shortOffsets = offsets as ushort[];
		if (shortOffsets != null)
		{
			int count = shortOffsets.Length - 1;
			writer.grk(((uint)shortOffsets[count]) << 1);
			uint position = ((uint)shortOffsets[0]) << 1;
			ushort[] sourceShortOffsets = locaSource.Offsets as ushort[];
			if (sourceShortOffsets != null)
			{
				for (int index = 0; index < count; index++)
				{
					uint next = ((uint)shortOffsets[index + 1]) << 1;
					int length = (int)(next - position);
					if (length > 0)
					{
						source.Position = start + (sourceShortOffsets[index] << 1);
						writer.gsb(source, length);
						position = next;
					}
				}
			}
			else
			{
				uint[] sourceLongOffsets = locaSource.Offsets as uint[];
				if (sourceLongOffsets != null)
				{
					for (int index = 0; index < count; index++)
					{
						uint next = ((uint)shortOffsets[index + 1]) << 1;
						int length = (int)(next - position);
						if (length > 0)
						{
							source.Position = start + sourceLongOffsets[index];
							writer.gsb(source, length);
							position = next;
						}
					}
				}
			}
		}
		else
		{
			uint[] longOffsets = offsets as uint[];
			if (longOffsets != null)
			{
				int count = longOffsets.Length - 1;
				writer.grk(longOffsets[count]);
				uint position = longOffsets[0];
				uint[] sourceLongOffsets = locaSource.Offsets as uint[];
				ushort[] sourceShortOffsets = locaSource.Offsets as ushort[];
				for (int index = 0; index < count; index++)
				{
					uint next = longOffsets[index + 1];
					int length = (int)(next - position);
					if (length > 0)
					{
						// The source layout may differ from the target layout. Short source
						// offsets are doubled into bytes.
						source.Position = start + (sourceLongOffsets != null ? sourceLongOffsets[index] : (uint)sourceShortOffsets[index] << 1);
						writer.gsb(source, length);
						position = next;
					}
				}
			}
		}
		checksum = null;
		return writer.grj();
	}
	internal override ac CreateGlyphSubset(System.Collections.Generic.ICollection<ushort> glyphIds)
	{
		return ejb();
	}
	internal override void ApplySubset(ac table, System.Collections.Generic.ICollection<ushort> glyphIds)
	{
	}
	/// <summary>
	/// The bounds are filled in for any valid index. The result is true only for a simple glyph
	/// with at least one contour, so composite glyphs (negative count) return false too. An index
	/// out of range zeroes all four values.
	/// </summary>
	internal bool TryGetBounds(int glyphIndex, out int xMin, out int yMin, out int xMax, out int yMax)
	{
		if (glyphIndex >= 0 && glyphIndex < Glyphs.Length)
		{
			GlyphTable.GlyphRecord glyph = Glyphs[glyphIndex];
			xMin = (int)glyph.XMin;
			yMin = (int)glyph.YMin;
			xMax = (int)glyph.XMax;
			yMax = (int)glyph.YMax;
			return glyph.NumberOfContours > 0;
		}
		else
		{
			xMin = yMin = xMax = yMax = 0;
			return false;
		}
	}
	private sealed class GlyphAccessor : GlyphTable.GlyphAccessorBase
	{
		public GlyphAccessor(GlyphTable owner) : base(owner)
		{
		}
		public override int GetNumberOfContours(int glyphIndex)
		{
			// No range check is made here, so an index outside Glyphs throws.
			return Owner.Glyphs[glyphIndex].GetContourCount();
		}
	}
	internal struct GlyphRecord
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly short NumberOfContours;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly short XMin;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly short YMin;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly short XMax;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly short YMax;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal int ComponentStart;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal int ComponentEnd;
		private GlyphRecord(short numberOfContours, short xMin, short yMin, short xMax, short yMax)
		{
			this.NumberOfContours = numberOfContours;
			this.XMin = xMin;
			this.YMin = yMin;
			this.XMax = xMax;
			this.YMax = yMax;
			this.ComponentStart = 0;
			this.ComponentEnd = 0;
		}
		/// <summary>
		/// A zero-area box reports 0 contours whatever the stored count is. Composite glyphs keep
		/// their negative count.
		/// </summary>
		internal int GetContourCount()
		{
			if ((XMax - XMin) != 0 || (YMax - YMin) != 0)
			{
				return this.NumberOfContours;
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// The five header values are read in the order the private constructor takes them. A
		/// negative contour count marks a composite. For each component, the flags and glyph id are
		/// read, and then its arguments and transform are skipped. Example: flags 41 (words, scale,
		/// more components) skip 4+2 = 6 bytes. The last component's trailing data is not skipped,
		/// because the loop ends once MORE_COMPONENTS is clear.
		/// </summary>
		internal static GlyphTable.GlyphRecord ReadGlyph(any reader, System.Collections.Generic.List<ushort> componentGlyphIds)
		{
			GlyphTable.GlyphRecord record = new GlyphTable.GlyphRecord(reader.ohj(), reader.ohj(), reader.ohj(), reader.ohj(), reader.ohj());
			if (record.NumberOfContours < 0)
			{
				record.ComponentStart = componentGlyphIds.Count;
				while (true)
				{
					GlyphTable.CompositeGlyphFlags flags = (GlyphTable.CompositeGlyphFlags)reader.ohi();
					componentGlyphIds.Add(reader.ohi());
					if ((flags & GlyphTable.CompositeGlyphFlags.MORE_COMPONENTS) == 0)
					{
						break;
					}
					int size = (flags & GlyphTable.CompositeGlyphFlags.ARG_1_AND_2_ARE_WORDS) == 0 ? 2 : 4;
					if ((flags & GlyphTable.CompositeGlyphFlags.WE_HAVE_A_SCALE) != 0)
					{
						size += 2;
					}
					else if ((flags & GlyphTable.CompositeGlyphFlags.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
					{
						size += 4;
					}
					else if ((flags & GlyphTable.CompositeGlyphFlags.WE_HAVE_A_TWO_BY_TWO) != 0)
					{
						size += 8;
					}
					reader.ohe(reader.ohd() + (uint)size);
				}
				record.ComponentEnd = componentGlyphIds.Count;
			}
			return record;
		}
		/// <summary>
		/// Writes the five 16-bit header values, the 10 bytes that the reading loops in WriteGlyphs
		/// step past.
		/// </summary>
		internal void Write(jd writer)
		{
			writer.gro(NumberOfContours);
			writer.gro(XMin);
			writer.gro(YMin);
			writer.gro(XMax);
			writer.gro(YMax);
		}
		public override string ToString()
		{
			return string.Format(null, Strings.jho(409177298), this.NumberOfContours, this.XMin, this.YMin, this.XMax, this.YMax);
		}
	}
	private sealed class LocaSource : dly
	{
		/// <summary>
		/// Holds either a ushort[] of halved offsets or a uint[] of byte offsets. Every writer
		/// checks which type it has.
		/// </summary>
		internal readonly System.Array Offsets;
		public LocaSource(aty source, System.Array offsets) : base(source, 1735162214U, 0U)
		{
			Offsets = offsets;
		}
	}
	private abstract class GlyphAccessorBase : cve
	{
		protected readonly GlyphTable Owner;
		public abstract int GetNumberOfContours(int glyphIndex);
		protected GlyphAccessorBase(GlyphTable owner)
		{
			Owner = owner;
		}
	}
	private enum CompositeGlyphFlags : ushort
	{
		ARG_1_AND_2_ARE_WORDS = 1,
		ARGS_ARE_XY_VALUES = 2,
		ROUND_XY_TO_GRID = 4,
		WE_HAVE_A_SCALE = 8,
		MORE_COMPONENTS = 32,
		WE_HAVE_AN_X_AND_Y_SCALE = 64,
		WE_HAVE_A_TWO_BY_TWO = 128,
		WE_HAVE_INSTRUCTIONS = 256,
		USE_MY_METRICS = 512,
		OVERLAP_COMPOUND = 1024,
		SCALED_COMPONENT_OFFSET = 2048,
		UNSCALED_COMPONENT_OFFSET = 4096,
		Reserved = 57360
	}
}
