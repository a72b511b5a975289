/*
 * Holds a font's glyph table as parsed per-glyph headers plus a handle to the source bytes, and
 * rebuilds the table's bytes for output. Each GlyphComponent keeps a glyph's 10-byte header: a
 * signed flags value and a bounding box. For negative flags, Read also appends the referenced
 * glyph indices to the shared componentIndices list and records the half-open range it used. The
 * first BuildTable writes every glyph's header from components and copies the rest of each glyph
 * from the source stream. The second BuildTable copies whole glyphs into a new layout given by
 * another offset array. Offset arrays are either ushort[] holding halved offsets or uint[] holding
 * byte offsets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class GlyphTable : FontTable
{
	public GlyphTable()
	{
	}

	internal static FontTable CreateEmpty()
	{
		return new GlyphTable();
	}

	public override uint GetTag()
	{
		return 1735162214U;
	}

	protected override bool __ncce22eae29aa3320fb377785
	{
		get
		{
			return true;
		}
	}

	public override IEnumerable<uint> GetDependencyTags()
	{
		yield return 1819239265U;
	}

	/// <summary>
	/// Created on the first call and cached for later calls.
	/// </summary>
	public WidthTable GetComponentAccessor()
	{
		return this.componentAccessor ?? (this.componentAccessor = new GlyphTable.ComponentAccessor(this));
	}

	/// <summary>
	/// The output length is the last source offset. Each glyph contributes its rewritten 10-byte
	/// header plus the source bytes that follow its header. Example with short entries 0,12,12,30
	/// (bytes 0,24,24,60): glyph 0 copies 24-10=14 bytes from offset 10; glyph 1 gives 24-34=-10
	/// and is skipped, which leaves start at 34; glyph 2 copies 60-34=26 bytes from offset 34. The
	/// total is 10+14+10+26=60.
	/// </summary>
	internal override uint BuildTable(PackedWriter stream, out uint? length1)
	{
		using (Stream stream2 = this.dataTable.OpenSourceStream())
		{
			long position = stream2.Position;
			Array data = this.dataTable.locaArray;
			ushort[] array = data as ushort[];
			if (array != null)
			{
				stream.SetLength((uint)array[this.components.Length] << 1);
				uint start = ((uint)array[0] << 1) + 10U;
				for (int i = 0; i < this.components.Length; i++)
				{
					uint end = (uint)array[i + 1] << 1;
					int length = (int)(end - start);
					if (length >= 0)
					{
						this.components[i].Write(stream);
						stream2.Position = position + (long)((ulong)start);
						stream.WriteBytes(stream2, length);
						start = end + 10U;
					}
				}
			}
			else
			{
				uint[] array2 = data as uint[];
				if (array2 != null)
				{
					stream.SetLength(array2[this.components.Length]);
					uint start2 = array2[0] + 10U;
					for (int j = 0; j < this.components.Length; j++)
					{
						uint end = array2[j + 1];
						int length = (int)(end - start2);
						if (length >= 0)
						{
							this.components[j].Write(stream);
							stream2.Position = position + (long)((ulong)start2);
							stream.WriteBytes(stream2, length);
							start2 = end + 10U;
						}
					}
				}
			}
		}
		length1 = null;
		return stream.GetLength();
	}

	/// <summary>
	/// data is the new offset array. Lengths come from consecutive entries of data, and read
	/// positions come from dataTable.locaArray; glyphs whose new length is zero are skipped.
	/// Example: for new short entries 0,5,5,9 the output length is 18, glyph 0 copies 10 bytes,
	/// glyph 1 copies none and glyph 2 copies 8.
	/// </summary>
	internal uint BuildTable(Array data, Stream inputStream, PackedWriter outputStream, out uint? length1)
	{
		long position = inputStream.Position;
		ushort[] array = data as ushort[];
		if (array != null)
		{
			int count = array.Length - 1;
			outputStream.SetLength((uint)array[count] << 1);
			uint start = (uint)array[0] << 1;
			Array data2 = this.dataTable.locaArray;
			ushort[] array2 = data2 as ushort[];
			if (array2 != null)
			{
				for (int i = 0; i < count; i++)
				{
					uint end = (uint)array[i + 1] << 1;
					int length = (int)(end - start);
					if (length > 0)
					{
						inputStream.Position = position + (long)((ulong)((uint)array2[i] << 1));
						outputStream.WriteBytes(inputStream, length);
						start = end;
					}
				}
			}
			else
			{
				uint[] array3 = data2 as uint[];
				if (array3 != null)
				{
					for (int j = 0; j < count; j++)
					{
						uint end = (uint)array[j + 1] << 1;
						int length = (int)(end - start);
						if (length > 0)
						{
							inputStream.Position = position + (long)((ulong)array3[j]);
							outputStream.WriteBytes(inputStream, length);
							start = end;
						}
					}
				}
			}
		}
		else
		{
			uint[] array4 = data as uint[];
			if (array4 != null)
			{
				int count = array4.Length - 1;
				outputStream.SetLength(array4[count]);
				uint start = array4[0];
				// The source loca may use either format; short entries are halves, so they are doubled.
				uint[] array5 = this.dataTable.locaArray as uint[];
				ushort[] array6 = this.dataTable.locaArray as ushort[];
				for (int k = 0; k < count; k++)
				{
					uint end = array4[k + 1];
					int length = (int)(end - start);
					if (length > 0)
					{
						inputStream.Position = position + (long)((ulong)(array5 != null ? array5[k] : (uint)array6[k] << 1));
						outputStream.WriteBytes(inputStream, length);
						start = end;
					}
				}
			}
		}
		length1 = null;
		return outputStream.GetLength();
	}

	internal override FontTable CreateSubset(ICollection<ushort> gpsubTables)
	{
		return this.CloneWithoutExtensions();
	}

	internal override void SubsetGlyphs(FontTable loctable, ICollection<ushort> gsubTables)
	{
	}

	/// <summary>
	/// A glyph index out of range gives a zero box and false. Otherwise the stored box is returned,
	/// and the result is true only when flags is positive.
	/// </summary>
	internal bool TryGetComponentInfo(int glyph, out int xMin, out int yMin, out int xMax, out int yMax)
	{
		if (glyph >= 0 && glyph < this.components.Length)
		{
			GlyphTable.GlyphComponent component = this.components[glyph];
			xMin = (int)component.xMin;
			yMin = (int)component.yMin;
			xMax = (int)component.xMax;
			yMax = (int)component.yMax;
			return component.flags > 0;
		}
		xMax = (yMax = (xMin = (yMin = 0)));
		return false;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private WidthTable componentAccessor;

	/// <summary>
	/// Indexed by glyph number, one entry per glyph, matching consecutive pairs of offset entries.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal GlyphTable.GlyphComponent[] components;

	/// <summary>
	/// Glyph indices referenced by glyphs with negative flags. Each component's range from
	/// firstComponentIndex to endComponentIndex points into this list.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal List<ushort> componentIndices;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private GlyphTable.GlyphDataTable dataTable;

	private sealed class ComponentAccessor : GlyphTable.ComponentAccessorBase
	{
		public ComponentAccessor(GlyphTable owner) : base(owner)
		{
		}

		public override int this[int glyphIndex]
		{
			get
			{
				return this.owner.components[glyphIndex].GetComponentIndex();
			}
		}
	}

	private abstract class ComponentAccessorBase : WidthTable
	{
		protected ComponentAccessorBase(GlyphTable owner)
		{
			this.owner = owner;
		}

		public abstract int this[int glyphIndex] { get; }

		protected readonly GlyphTable owner;
	}

	internal struct GlyphComponent
	{
		private GlyphComponent(short flags, short xMin, short yMin, short xMax, short yMax)
		{
			this.flags = flags;
			this.xMin = xMin;
			this.yMin = yMin;
			this.xMax = xMax;
			this.yMax = yMax;
			this.firstComponentIndex = 0;
			this.endComponentIndex = 0;
		}

		/// <summary>
		/// Returns flags when the box has a nonzero width or height. Returns 0 when xMin equals
		/// xMax and yMin equals yMax.
		/// </summary>
		internal int GetComponentIndex()
		{
			if ((int)this.xMax - (int)this.xMin != 0 || (int)this.yMax - (int)this.yMin != 0)
			{
				return (int)this.flags;
			}
			return 0;
		}

		/// <summary>
		/// Reads the five 16-bit header fields in the order Write emits them. For negative flags,
		/// each record supplies a 16-bit flags word and a glyph index, and reading stops after the
		/// first record that lacks MORE_COMPONENTS. skip counts the record's remaining bytes: 2 or
		/// 4 for the arguments, plus at most one of 2, 4 or 8 for the transform, tested in that
		/// order. For example, word arguments with a single scale give 4 + 2 = 6.
		/// </summary>
		internal static GlyphTable.GlyphComponent Read(FieldReader reader, List<ushort> componentIndices)
		{
			GlyphTable.GlyphComponent result = new GlyphTable.GlyphComponent(reader.ReadInt16(), reader.ReadInt16(), reader.ReadInt16(), reader.ReadInt16(), reader.ReadInt16());
			if (result.flags < 0)
			{
				result.firstComponentIndex = componentIndices.Count;
				for (;;)
				{
					GlyphTable.GlyphCompositeFlags compositeFlags = (GlyphTable.GlyphCompositeFlags)reader.ReadUInt16();
					componentIndices.Add(reader.ReadUInt16());
					if ((compositeFlags & GlyphTable.GlyphCompositeFlags.MORE_COMPONENTS) == (GlyphTable.GlyphCompositeFlags)0)
					{
						break;
					}
					int skip = ((compositeFlags & GlyphTable.GlyphCompositeFlags.ARG_1_AND_2_ARE_WORDS) == (GlyphTable.GlyphCompositeFlags)0) ? 2 : 4;
					if ((compositeFlags & GlyphTable.GlyphCompositeFlags.WE_HAVE_A_SCALE) != (GlyphTable.GlyphCompositeFlags)0)
					{
						skip += 2;
					}
					else if ((compositeFlags & GlyphTable.GlyphCompositeFlags.WE_HAVE_AN_X_AND_Y_SCALE) != (GlyphTable.GlyphCompositeFlags)0)
					{
						skip += 4;
					}
					else if ((compositeFlags & GlyphTable.GlyphCompositeFlags.WE_HAVE_A_TWO_BY_TWO) != (GlyphTable.GlyphCompositeFlags)0)
					{
						skip += 8;
					}
					reader.WriteUInt32(reader.ReadUInt32() + (uint)skip);
				}
				result.endComponentIndex = componentIndices.Count;
			}
			return result;
		}

		/// <summary>
		/// Emits exactly 10 bytes, which is why both offset branches of the first BuildTable add
		/// 10U.
		/// </summary>
		internal void Write(PackedWriter stream)
		{
			stream.WriteInt16((short)this.flags);
			stream.WriteInt16((short)this.xMin);
			stream.WriteInt16((short)this.yMin);
			stream.WriteInt16((short)this.xMax);
			stream.WriteInt16((short)this.yMax);
		}

		public override string ToString()
		{
			return string.Format(null, ResourceStrings.ResolveString(1898186455), new object[]
			{
				this.flags,
				this.xMin,
				this.yMin,
				this.xMax,
				this.yMax
			});
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly short flags;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly short xMin;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly short yMin;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly short xMax;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly short yMax;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int firstComponentIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int endComponentIndex;
	}

	private sealed class GlyphDataTable : ObjectStreamSegment
	{
		/// <summary>
		/// locaArray is read as either a ushort[] or a uint[]; with any other element type, both
		/// BuildTable methods copy nothing.
		/// </summary>
		public GlyphDataTable(FontFile fontFile, Array data) : base(fontFile, 1735162214U, 0U)
		{
			this.locaArray = data;
		}

		internal readonly Array locaArray;
	}

	/// <summary>
	/// Bit flags of a composite glyph record. Read tests MORE_COMPONENTS, the argument-size bit and
	/// the three transform bits.
	/// </summary>
	private enum GlyphCompositeFlags : ushort
	{
		ARG_1_AND_2_ARE_WORDS = 1,
		ARGS_ARE_XY_VALUES,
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
