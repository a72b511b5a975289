/*
 * Parses and converts data for image and font handling. ResourceKind08 reads a big-endian table
 * whose fixed-point version decides whether one 16-bit value or fourteen follow. IndexRemapper
 * turns palette-indexed pixels into a one-bit-per-pixel mask, flagging transparent or out-of-range
 * indices and blending partly transparent palette colours over a background as it goes, so its
 * palette is only final after Convert has run. RecordHeader3 is a byte-packed header copied to and
 * from raw buffers by reinterpreting memory, and SwizzleExtensions wraps an element in a swizzle
 * filter.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Built in one of two forms: with only uniformValue, leaving value1 to value13 at zero, or with
/// all fourteen values.
/// </summary>
internal sealed class ResourceKind08 : ResourceBase
{
	private readonly ushort value1;

	private readonly ushort value2;

	private readonly ushort value3;

	private readonly ushort value4;

	private readonly ushort value5;

	private readonly ushort value6;

	private readonly ushort value7;

	private readonly ushort value8;

	private readonly ushort value9;

	private readonly ushort value10;

	private readonly ushort value11;

	private readonly ushort value12;

	private readonly ushort value13;

	private readonly ushort uniformValue;

	public ResourceKind08(ushort uniformValue)
	{
		this.uniformValue = uniformValue;
	}

	public ResourceKind08(ushort uniformValue, ushort value1, ushort value2, ushort value3, ushort value4, ushort value5, ushort value6, ushort value7, ushort value8, ushort value9, ushort value10, ushort value11, ushort value12, ushort value13)
		: this(uniformValue)
	{
		this.value1 = value1;
		this.value2 = value2;
		this.value3 = value3;
		this.value4 = value4;
		this.value5 = value5;
		this.value6 = value6;
		this.value7 = value7;
		this.value8 = value8;
		this.value9 = value9;
		this.value10 = value10;
		this.value11 = value11;
		this.value12 = value12;
		this.value13 = value13;
	}

	public ushort Value1()
	{
		return value1;
	}

	public ushort Value2()
	{
		return value2;
	}

	public ushort Value3()
	{
		return value3;
	}

	public ushort Value4()
	{
		return value4;
	}

	public ushort Value5()
	{
		return value5;
	}

	public ushort Value6()
	{
		return value6;
	}

	public ushort Value7()
	{
		return value7;
	}

	public ushort Value8()
	{
		return value8;
	}

	public ushort Value9()
	{
		return value9;
	}

	public ushort Value10()
	{
		return value10;
	}

	public ushort Value11()
	{
		return value11;
	}

	public ushort Value12()
	{
		return value12;
	}

	public ushort Value13()
	{
		return value13;
	}

	public ushort UniformValue()
	{
		return uniformValue;
	}

	public static ResourceKind08 Read(FontReader fontReader)
	{
		// The reader returned by OpenTable is disposed once parsing finishes, whether Read returns
		// or throws.
		using (BigEndianReader reader = fontReader.OpenTable(StringResources.GetString(1104314554)))
		{
			return Read(reader);
		}
	}

	public static ResourceKind08 Read(BigEndianReader reader)
	{
		float version = reader.ReadFixed();
		ushort uniformValue = reader.ReadUInt16();
		// Version 0.5 is exactly representable as a float, so the exact comparison matches it; any
		// other version makes the reader take thirteen more 16-bit values, 26 bytes beyond the
		// first one.
		if (version == 0.5f)
		{
			return new ResourceKind08(uniformValue);
		}
		ushort value1 = reader.ReadUInt16();
		ushort value2 = reader.ReadUInt16();
		ushort value3 = reader.ReadUInt16();
		ushort value4 = reader.ReadUInt16();
		ushort value5 = reader.ReadUInt16();
		ushort value6 = reader.ReadUInt16();
		ushort value7 = reader.ReadUInt16();
		ushort value8 = reader.ReadUInt16();
		ushort value9 = reader.ReadUInt16();
		ushort value10 = reader.ReadUInt16();
		ushort value11 = reader.ReadUInt16();
		ushort value12 = reader.ReadUInt16();
		ushort value13 = reader.ReadUInt16();
		return new ResourceKind08(uniformValue, value1, value2, value3, value4, value5, value6, value7, value8, value9, value10, value11, value12, value13);
	}
}

internal sealed class IndexRemapper : PixelConverter
{
	private readonly PixelColor background;

	private readonly PixelColor[] palette;

	/// <summary>
	/// Set when any pixel gets a mask bit of 1 and never cleared, so it stays true across later
	/// Convert calls.
	/// </summary>
	private bool hasOverflow;

	public IndexRemapper(PaletteEntry[] entries, byte[] alphas, PaletteEntry backgroundEntry)
	{
		// If the background entry yields no components, background keeps its default value.
		if (backgroundEntry.TryGetComponents(out var alpha, out var red, out var green, out var blue))
		{
			background = new PixelColor(red, green, blue, alpha);
		}
		palette = new PixelColor[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			if (entries[i].TryGetComponents(out var entryAlpha, out var entryRed, out var entryGreen, out var entryBlue))
			{
				// An alpha from alphas overrides the entry's own alpha only for indices it covers;
				// with four entries and two alphas, entries 0 and 1 take alphas[0] and alphas[1],
				// while entries 2 and 3 keep their own. Entries without components stay at their
				// default value.
				palette[i] = new PixelColor(entryRed, entryGreen, entryBlue, (i < alphas.Length) ? alphas[i] : entryAlpha);
			}
		}
	}

	public bool HasOverflow()
	{
		return hasOverflow;
	}

	/// <summary>
	/// Reads the palette as it stands, so after Convert it holds the colours blended over the
	/// background.
	/// </summary>
	public PaletteEntry[] ToTileInfos()
	{
		PaletteEntry[] array = new PaletteEntry[palette.Length];
		for (int i = 0; i < array.Length; i++)
		{
			PixelColor color = palette[i];
			array[i] = new PaletteEntry(color.A, color.R, color.G, color.B);
		}
		return array;
	}

	public override void Convert(byte[] data, int offset, int width, int height)
	{
		int index = offset;
		// Mask bits are written into the same data buffer, starting at offset, while pixel indices
		// are read byte by byte from that position.
		BitCursor cursor = new BitCursor(data, offset, 7);
		for (int i = 0; i < height; i++)
		{
			for (int j = 0; j < width; j++)
			{
				byte b = data[index];
				// Each pixel is one byte; an index past the palette's end is masked the same way
				// as a fully transparent colour.
				if (b < palette.Length)
				{
					PixelColor color = palette[b];
					if (color.A == 0)
					{
						cursor.Bit = 1;
						hasOverflow = true;
					}
					else
					{
						cursor.Bit = 0;
						if (color.A < 255)
						{
							// The palette entry itself is replaced, so later pixels with this
							// index and ToTileInfos see the blended colour.
							palette[b] = color.BlendOver(background);
						}
					}
				}
				else
				{
					cursor.Bit = 1;
					hasOverflow = true;
				}
				index++;
				cursor.AdvanceBit();
			}
			// Ends each row by padding the cursor, so every row of mask bits starts at a fresh
			// boundary.
			cursor.PadBits(1);
		}
	}
}

/// <summary>
/// Pack = 1 leaves no padding between fields, so the struct's memory layout is exactly the byte
/// layout that Read and WriteTo copy.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct RecordHeader3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte typeCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte subType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorFormat format;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short offsetX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short offsetY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte level;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short height;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short strideX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly short strideY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte mode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte tag;

	public RecordHeader3(byte typeCode, byte subType, ColorFormat format, short offsetX, short offsetY, byte level, short width, short height, short strideX, short strideY, byte mode, byte tag)
	{
		this.typeCode = typeCode;
		this.subType = subType;
		this.format = format;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.level = level;
		this.width = width;
		this.height = height;
		this.strideX = strideX;
		this.strideY = strideY;
		this.mode = mode;
		this.tag = tag;
	}

	public byte TypeCode()
	{
		return typeCode;
	}

	public byte SubType()
	{
		return subType;
	}

	public ColorFormat Format()
	{
		return format;
	}

	public short OffsetX()
	{
		return offsetX;
	}

	public short OffsetY()
	{
		return offsetY;
	}

	public byte Level()
	{
		return level;
	}

	public short Width()
	{
		return width;
	}

	public short Height()
	{
		return height;
	}

	public short StrideX()
	{
		return strideX;
	}

	public short StrideY()
	{
		return strideY;
	}

	public byte Mode()
	{
		return mode;
	}

	public byte Tag()
	{
		return tag;
	}

	public static RecordHeader3 Read(Span<byte> buffer)
	{
		// The bytes are read in machine byte order; a buffer shorter than the struct makes Cast
		// return an empty span, and indexing it throws IndexOutOfRangeException.
		return MemoryMarshal.Cast<byte, RecordHeader3>(buffer)[0];
	}

	public void WriteTo(Span<byte> buffer)
	{
		// Writes the struct's full size at the buffer's start in machine byte order, so the buffer
		// must hold at least that many bytes.
		Unsafe.As<byte, RecordHeader3>(ref MemoryMarshal.GetReference<byte>(buffer)) = this;
	}
}

internal static class SwizzleExtensions
{
	/// <summary>
	/// Returns whatever element.With produces for a SwizzleFilter built from the given swizzler.
	/// </summary>
	public static Element3 ApplySwizzle<TSwizzler>(this Element3 element, TSwizzler swizzler) where TSwizzler : unmanaged, IMapping2
	{
		return element.With(new SwizzleFilter<TSwizzler>(swizzler));
	}
}
