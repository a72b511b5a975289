/*
 * Reads a lookup subtable made of offset tables: a coverage offset and group offsets relative to
 * the subtable start, with each group holding glyph offsets relative to that group and each glyph
 * a code plus its components. Read builds the whole GlyphGroup and Glyph tree eagerly, then loads
 * the coverage table. The temporary offset arrays come from PooledBuffer and are disposed in
 * finally blocks, even when a read throws.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class GlyphCollection : LookupSubtable
{
	private readonly GlyphCollection.GlyphGroup[] groups;

	private readonly ItemLoader coverage;

	private GlyphCollection(GlyphCollection.GlyphGroup[] sections, ItemLoader coverageTable, LookupFlags flags)
		: base(flags)
	{
		groups = sections;
		coverage = coverageTable;
	}

	/// <summary>
	/// Expects source to sit at the coverage offset field, with offset as the absolute start of the
	/// subtable; every seek counts from the beginning of the stream.
	/// </summary>
	public static GlyphCollection Read(ByteReader source, long offset, LookupFlags flags)
	{
		ushort coverageOffset = source.ReadUShort();
		ushort length = source.ReadUInt16();
		GlyphCollection result;
		PooledBuffer<ushort> groupOffsets = new PooledBuffer<ushort>(length);
		try
		{
			Span<ushort> item = groupOffsets.GetSpan();
			source.ReadUInt16Array(item);
			GlyphCollection.GlyphGroup[] array = new GlyphCollection.GlyphGroup[length];
			for (int i = 0; i < array.Length; i++)
			{
				// Group offsets are relative to offset and glyph offsets are relative to their
				// group, e.g. offset 1000, group offset 20 and glyph offset 6 put the glyph at
				// 1026.
				long position = offset + item[i];
				source.Seek(position, SeekOrigin.Begin);
				ushort length2 = source.ReadUInt16();
				PooledBuffer<ushort> glyphOffsets = new PooledBuffer<ushort>(length2);
				try
				{
					Span<ushort> item2 = glyphOffsets.GetSpan();
					source.ReadUInt16Array(item2);
					GlyphCollection.Glyph[] array2 = new GlyphCollection.Glyph[length2];
					for (int j = 0; j < array2.Length; j++)
					{
						source.Seek(position + item2[j], SeekOrigin.Begin);
						ushort code = source.ReadUInt16();
						ushort num2 = source.ReadUInt16();
						// The stored count is one more than the number of components read, e.g. a
						// stored 3 reads 2 components.
						ushort[] components = source.ReadUInt16Array(num2 - 1);
						array2[j] = new GlyphCollection.Glyph(code, components);
					}
					array[i] = new GlyphCollection.GlyphGroup(array2);
				}
				finally
				{
					glyphOffsets.Dispose();
				}
			}
			ItemLoader coverageTable = ItemLoader.ReadItem(source, offset + coverageOffset);
			result = new GlyphCollection(array, coverageTable, flags);
		}
		finally
		{
			groupOffsets.Dispose();
		}
		return result;
	}

	internal readonly struct GlyphGroup
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly GlyphCollection.Glyph[] glyphs;

		public GlyphGroup(GlyphCollection.Glyph[] groups)
		{
			glyphs = groups;
		}

		public GlyphCollection.Glyph[] GetGlyphs()
		{
			return glyphs;
		}
	}

	internal readonly struct Glyph
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ushort code;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ushort[] components;

		public Glyph(ushort code, ushort[] components)
		{
			this.code = code;
			this.components = components;
		}

		public ushort GetCode()
		{
			return code;
		}

		public ushort[] GetComponents()
		{
			return components;
		}
	}
}
