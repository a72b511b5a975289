/// <summary>
/// Horizontal and vertical density plus a unit byte, kept in a 9-byte big-endian layout: x in bytes
/// 0–3, y in bytes 4–7 and the unit in byte 8. FromMetrics converts measured resolution into this
/// form, and Read and Write move it to and from spans.
/// </summary>
internal readonly struct PixelDensity
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint xDensity;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint yDensity;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte unit;

	public PixelDensity(uint xDensity, uint yDensity, byte unit)
	{
		this.xDensity = xDensity;
		this.yDensity = yDensity;
		this.unit = unit;
	}
	public uint XDensity()
	{
		return xDensity;
	}

	public uint YDensity()
	{
		return yDensity;
	}

	public byte Unit()
	{
		return unit;
	}

	public static PixelDensity Read(System.ReadOnlySpan<byte> data)
	{
		// The span must hold at least 9 bytes; a shorter one makes Slice or the indexer throw.
		uint x = System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(data.Slice(0, 4));
		uint y = System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(data.Slice(4, 4));
		byte b = data[8];
		return new PixelDensity(x, y, b);
	}

	public static PixelDensity FromMetrics(djk metrics)
	{
		byte b = 0;
		uint x;
		uint y;
		switch (metrics.aoui())
		{
		// Aspect ratio stores unit 0 with the raw values. Every other unit is stored with unit 1,
		// and inch and centimetre values first pass through lo.phj and lo.phg.
		case MeasureUnit.AspectRatio:
			b = 0;
			// Math.Round rounds midpoints to even, so 2.5 becomes 2 and 3.5 becomes 4.
			x = (uint)System.Math.Round(metrics.aoue());
			y = (uint)System.Math.Round(metrics.aoug());
			break;
		case MeasureUnit.PixelsPerInch:
			b = 1;
			x = (uint)System.Math.Round(lo.phj(metrics.aoue()));
			y = (uint)System.Math.Round(lo.phj(metrics.aoug()));
			break;
		case MeasureUnit.PixelsPerCentimeter:
			b = 1;
			x = (uint)System.Math.Round(lo.phg(metrics.aoue()));
			y = (uint)System.Math.Round(lo.phg(metrics.aoug()));
			break;
		default:
			b = 1;
			x = (uint)System.Math.Round(metrics.aoue());
			y = (uint)System.Math.Round(metrics.aoug());
			break;
		}
		return new PixelDensity(x, y, b);
	}

	public void Write(System.Span<byte> destination)
	{
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(destination.Slice(0, 4), XDensity());
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(destination.Slice(4, 4), YDensity());
		destination[8] = Unit();
	}
}
