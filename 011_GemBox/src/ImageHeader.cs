/*
 * Holds the seven fields of a PNG IHDR chunk, converts them to and from their 13-byte form, and
 * checks them against supported combinations. Parse and WriteTo share one layout: width and height
 * as big-endian 32-bit integers at offsets 0 and 4. One byte each follows for bit depth, color
 * type, compression, filter and interlace, at offsets 8 through 12. Parse performs no checks, so
 * Validate is called separately.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;

internal readonly struct ImageHeader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int width;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int height;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte bitDepth;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BorderStyle2 colorType;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte compressionMethod;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte filterMethod;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly NumberFormat interlaceMethod;
	
	public ImageHeader(int width, int height, byte bitDepth, BorderStyle2 colorType, byte compressionMethod, byte filterMethod, NumberFormat interlaceMethod)
	{
		this.width = width;
		this.height = height;
		this.bitDepth = bitDepth;
		this.colorType = colorType;
		this.compressionMethod = compressionMethod;
		this.filterMethod = filterMethod;
		this.interlaceMethod = interlaceMethod;
	}

	public int Width() => width;
	public int Height() => height;
	public byte BitDepth() => bitDepth;
	public BorderStyle2 ColorType() => colorType;
	public byte CompressionMethod() => compressionMethod;
	public byte FilterMethod() => filterMethod;
	public NumberFormat InterlaceMethod() => interlaceMethod;

	/// <summary>
	/// The checks run in order and the first failure throws NotSupportedException naming the
	/// offending value. The color type must have an entry in NameTables.ValidBitDepths, and the bit
	/// depth must appear in that entry's list. The filter method must be 0, and the interlace
	/// method must be 0 or Adam7.
	/// </summary>
	public void Validate()
	{
		if (!NameTables.ValidBitDepths.TryGetValue(ColorType(), out var validBitDepths))
			throw new NotSupportedException($"{StringTable.Get(-1060733739)}{ColorType()}{StringTable.Get(-1060739029)}");

		if (validBitDepths.AsSpan().IndexOf(BitDepth()) is -1)
			throw new NotSupportedException($"{StringTable.Get(-1060733948)}{BitDepth()}{StringTable.Get(-1060739029)}");

		if (FilterMethod() is not 0)
			throw new NotSupportedException($"{StringTable.Get(-1060733830)}{FilterMethod()}{StringTable.Get(-1060739029)}");

		if (InterlaceMethod() is not (0 or NumberFormat.Adam7))
			throw new NotSupportedException($"{StringTable.Get(-1060733527)}{InterlaceMethod()}{StringTable.Get(-1060739029)}");
	}

	/// <summary>
	/// The destination needs at least 13 bytes or the indexing throws. Example: width 640 is
	/// written as bytes 00 00 02 80.
	/// </summary>
	public void WriteTo(Span<byte> destination)
	{
		var bigEndian = destination.Slice(0, 4);
		BinaryPrimitives.WriteInt32BigEndian(bigEndian, Width());
		bigEndian = destination.Slice(4, 4);
		BinaryPrimitives.WriteInt32BigEndian(bigEndian, Height());
		destination[8] = BitDepth();
		destination[9] = (byte)ColorType();
		destination[10] = CompressionMethod();
		destination[11] = FilterMethod();
		destination[12] = (byte)InterlaceMethod();
	}

	/// <summary>
	/// The source needs at least 13 bytes, and the color type and interlace bytes are cast to their
	/// enums without range checks.
	/// </summary>
	public static ImageHeader Parse(ReadOnlySpan<byte> source)
		=> new(
			width: BinaryPrimitives.ReadInt32BigEndian(source[..4]),
			height: BinaryPrimitives.ReadInt32BigEndian(source.Slice(4, 4)),
			bitDepth: source[8],
			colorType: (BorderStyle2)source[9],
			compressionMethod: source[10],
			filterMethod: source[11],
			interlaceMethod: (NumberFormat)source[12]
		);
}
