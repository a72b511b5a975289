/*
 * An immutable pixel-density record: x and y densities plus a unit byte, stored in nine big-endian
 * bytes. FromBytes and WriteTo use the same layout: x in bytes 0 to 3, y in bytes 4 to 7, and the
 * unit in byte 8. FromMetadata converts export settings into this form, using unit 1 for per-meter
 * values and unit 0 for a bare ratio.
 */
using System;
using System.Diagnostics;

internal readonly struct GrowableMemoryStream
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint pixelsPerUnitX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint pixelsPerUnitY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte unitSpecifier;

	public GrowableMemoryStream(uint xDensity, uint yDensity, byte unit)
	{
		pixelsPerUnitX = xDensity;
		pixelsPerUnitY = yDensity;
		unitSpecifier = unit;
	}

	public uint GetPixelsPerUnitX()
	{
		return pixelsPerUnitX;
	}

	public uint GetPixelsPerUnitY()
	{
		return pixelsPerUnitY;
	}

	public byte GetUnitSpecifier()
	{
		return unitSpecifier;
	}

	public static GrowableMemoryStream FromBytes(ReadOnlySpan<byte> data)
	{
		// The input must hold at least nine bytes; a shorter span makes Slice or the index throw.
		var xDensity = System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(data.Slice(0, 4));
		var yDensity = System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(data.Slice(4, 4));
		var unit = data[8];
		return new GrowableMemoryStream(xDensity, yDensity, unit);
	}

	public static GrowableMemoryStream FromMetadata(ExportSettings settings)
	{
		byte unit = 0;
		uint xDensity, yDensity;
		switch (settings.GetUnit())
		{
		// An aspect ratio keeps the raw values with unit 0, so only their ratio carries meaning.
		case PixelResolutionUnit.AspectRatio:
			unit = 0;
			xDensity = (uint)Math.Round(settings.GetDpiX());
			yDensity = (uint)Math.Round(settings.GetDpiY());
			break;
		case PixelResolutionUnit.PixelsPerInch:
			unit = 1;
			// Converted values are rounded with Math.Round's default midpoint-to-even rule before
			// the cast.
			xDensity = (uint)Math.Round(ApdUtilities.PerInchToPerMeter(settings.GetDpiX()));
			yDensity = (uint)Math.Round(ApdUtilities.PerInchToPerMeter(settings.GetDpiY()));
			break;
		case PixelResolutionUnit.PixelsPerCentimeter:
			unit = 1;
			xDensity = (uint)Math.Round(ApdUtilities.PerCentimeterToPerMeter(settings.GetDpiX()));
			yDensity = (uint)Math.Round(ApdUtilities.PerCentimeterToPerMeter(settings.GetDpiY()));
			break;
		// Any other unit stores the raw values unconverted, but still tags them with unit 1.
		default:
			unit = 1;
			xDensity = (uint)Math.Round(settings.GetDpiX());
			yDensity = (uint)Math.Round(settings.GetDpiY());
			break;
		}
		return new GrowableMemoryStream(xDensity, yDensity, unit);
	}

	public void WriteTo(Span<byte> destination)
	{
		// The destination needs at least nine bytes.
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(destination.Slice(0, 4), GetPixelsPerUnitX());
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(destination.Slice(4, 4), GetPixelsPerUnitY());
		destination[8] = GetUnitSpecifier();
	}
}
