internal sealed partial class RunLengthImageEncoder : IImageEncoder2
{
	private readonly MemoryPoolBase memoryPool;
	private ImageCache imageCache;
	/// <summary>
	/// Taken from the encoding info; when null or not one of the four handled formats, no pixel
	/// bytes are written, though run-length mode still writes each header byte.
	/// </summary>
	private System.Nullable<PixelFormat2> pixelFormat;
	private readonly RowEncoding rowEncoding;
	private readonly byte[] scratch = new byte[2];

	public RunLengthImageEncoder(IEncodingInfo encodingInfo, MemoryPoolBase allocator)
	{
		memoryPool = allocator;
		pixelFormat = encodingInfo.GetNullableFilter();
		rowEncoding = encodingInfo.GetFilterMode();
	}

	private void WriteRawPixels<TPixel>(
		System.IO.Stream stream,
		ImageSource4<TPixel> source)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		ImageBuffer<TPixel> buffer = source.bqrt;

		// A format outside the four cases writes nothing.
		switch (pixelFormat)
		{
			case PixelFormat2.Pixel8:
				this.iyh<TPixel>(stream, buffer);
				break;
			case PixelFormat2.Pixel16:
				this.iyi<TPixel>(stream, buffer);
				break;
			case PixelFormat2.Pixel24:
				this.iyj<TPixel>(stream, buffer);
				break;
			case PixelFormat2.Pixel32:
				this.iyk<TPixel>(stream, buffer);
				break;
		}
	}

	/// <summary>
	/// Walks pixels in row-major order, writing one packet per run: a header byte with the high bit
	/// set and the repeat count in the low seven bits, then one pixel's bytes, after which index
	/// skips the repeats. Example: five equal pixels give repeats 4, header 132 (0x84), and index
	/// advances by 4 plus the loop's 1.
	/// </summary>
	private void WriteRunLengthPixels<TPixel>(
		System.IO.Stream stream,
		ImageSource4<TPixel> source)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		ColorData color = default(ColorData);

		ImageBuffer<TPixel> buffer = source.bqrt;

		int pixelCount = source.acwp() * source.acwr();

		for (int index = 0; index < pixelCount; index++)
		{
			int x = index % buffer.lnc();
			int y = index / buffer.lnc();

			TPixel pixel = buffer[x, y];
			pixel.__n022af81b8dc2956fce751e4a(ref color);

			byte repeats = this.CountRepeats<TPixel>(buffer, x, y);

			stream.WriteByte((byte)(repeats | 128));

			switch (pixelFormat)
			{
				case PixelFormat2.Pixel8:
					stream.WriteByte((byte)GetLuminance<TPixel>(pixel));
					break;
				case PixelFormat2.Pixel16:
					var rgb = new RgbColor4(
						color.__ne45fc1861e4f757a5d3cdb75());
#pragma warning disable CA1806
					// The two-byte scratch always fits a 16-bit value, so the Try result is not
					// checked; the low byte is written first.
					System.Buffers.Binary.BinaryPrimitives.
						TryWriteInt16LittleEndian(scratch, (short)rgb.__nc912c6dfd966665a62d6b613());
#pragma warning restore CA1806
					stream.WriteByte(scratch[0]);
					stream.WriteByte(scratch[1]);
					break;
				case PixelFormat2.Pixel24:
					// Channel bytes go out in the order bbvz, bbvy, bbvx; the 32-bit case adds
					// bbwa last.
					stream.WriteByte(color.bbvz);
					stream.WriteByte(color.bbvy);
					stream.WriteByte(color.bbvx);
					break;
				case PixelFormat2.Pixel32:
					stream.WriteByte(color.bbvz);
					stream.WriteByte(color.bbvy);
					stream.WriteByte(color.bbvx);
					stream.WriteByte(color.bbwa);
					break;
			}

			index += repeats;
		}
	}

	/// <summary>
	/// Counts the pixels after (x, y) that equal it, continuing in row-major order onto later rows,
	/// and stops at the first difference, at 127 so the count fits the header's seven bits, or at
	/// the end of the buffer.
	/// </summary>
	private byte CountRepeats<TPixel>(
		ImageBuffer<TPixel> buffer,
		int x,
		int y)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		byte count = 0;
		TPixel first = buffer[x, y];
		bool firstRow = true;

		for (int row = y; row < buffer.lne(); row++)
		{
			// Only the starting row begins after x; each later row starts at column 0, so a run
			// can wrap across rows.
			for (int column = firstRow ? x + 1 : 0; column < buffer.lnc(); column++)
			{
				TPixel next = buffer[column, row];

				if (first.Equals(next))
				{
					count++;
				}
				else
				{
					return count;
				}

				if (count >= 127)
				{
					return count;
				}
			}

			firstRow = false;
		}

		return count;
	}

	private System.Buffers.IMemoryOwner<byte> AllocateBuffer(
		int length,
		int stride) =>
			MemoryAllocatorHelper.icb(memoryPool, length, stride, 0);

	[System.Runtime.CompilerServices.MethodImpl(
		System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int GetLuminance<TPixel>(TPixel pixel)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		// The pixel's Vector4 is reduced by BitMath.mmo with 256 to the value the 8-bit format
		// writes as one byte.
		System.Numerics.Vector4 vector = pixel.__ne45fc1861e4f757a5d3cdb75();
		return BitMath.mmo(ref vector, 256);
	}
}
