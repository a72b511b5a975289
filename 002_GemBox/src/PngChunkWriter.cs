/*
 * Writes PNG output as a sequence of chunks, each a big-endian length, a type, the data and a CRC
 * computed by fws.bauw. Header, gamma, physical, Exif and transparency chunks are staged in the
 * shared chunkDataBuffer, and the options' exclude flags can suppress the optional ones. Pixel
 * rows go through the encode methods into a zlib stream whose sink, ImageDataStream, buffers the
 * compressed bytes and emits them as data chunks. Two pooled scanline buffers are swapped per row
 * so the previous row stays available for filtering, and Dispose releases both.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.IO;

internal sealed partial class PngChunkWriter : IImageEncoder2, IDisposable
{
	private readonly MemoryPoolBase memoryPool;
	private readonly ImageCache imageCache;
	private readonly PngEncoderOptions options;
	private byte bitDepth;
	private bool use16Bit;
	private int bytesPerPixel;
	private int width;
	private int height;
	private IMemoryOwner<byte> currentScanline;
	private IMemoryOwner<byte> previousScanline;
	/// <summary>
	/// Holds the 8-byte length and type prefix, then is reused for the 4-byte CRC.
	/// </summary>
	private readonly byte[] chunkHeaderBuffer = new byte[8];
	/// <summary>
	/// Fits the 13-byte header, the largest fixed body staged here; because every such body shares
	/// this buffer, chunks must be built and written one at a time.
	/// </summary>
	private readonly byte[] chunkDataBuffer = new byte[16];

	public PngChunkWriter(MemoryPoolBase memoryPool, ImageCache imageCache, PngEncoderOptions options)
	{
		this.memoryPool = memoryPool;
		this.imageCache = imageCache;
		this.options = options;
	}

	public void Dispose()
	{
		currentScanline?.Dispose();
		previousScanline?.Dispose();
		currentScanline = null;
		previousScanline = null;
	}

	private static void ReplaceTransparentPixels<TPixel>(ImageFrame<TPixel> frame)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		// Every pixel whose bbwa component is zero is overwritten with the Brush2.xxe color, so
		// all such pixels end up with identical bytes.
		frame.ProcessPixels(new gok<TPixel>((PixelBufferView<TPixel> pixels) =>
		{
			ColorData color = default;
			ColorData transparent = (ColorData)Brush2.xxe;
			for (int y = 0; y < pixels.GetHeight(); y++)
			{
				Span<TPixel> row = pixels.GetRow(y);
				for (int x = 0; x < pixels.GetWidth(); x++)
				{
					row[x].__n022af81b8dc2956fce751e4a(ref color);
					if (color.bbwa == 0)
						row[x].__n2a96523764a9711c99c3b744(transparent);
				}
			}
		}));
	}

	private void EncodePixelRow<TPixel>(ReadOnlySpan<TPixel> pixels, ref Span<byte> rawScanline, ref Span<byte> filteredScanline, PaletteProvider<TPixel> palette, int row)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		CollectPixelBytes(pixels, palette, row);
		FilterScanline(ref rawScanline, ref filteredScanline);
	}

	private void WriteHeaderChunk(Stream stream)
	{
		PngHeader header = new PngHeader(width, height, bitDepth, options.__n0668352818ed24fb2b5fc971().Value, 0, 0, options.__ne1055053b94af8f216f84312().Value);
		header.WriteTo(chunkDataBuffer);
		// The header body is 13 bytes: width, height, bit depth, color type, compression, filter
		// and interlace, the last two pairs coming from the zeros and options above.
		WriteChunk(stream, ChunkKind.Header, chunkDataBuffer, 0, 13);
	}

	private void WritePhysicalChunk(Stream stream, HuffmanTableSet metadata)
	{
		// A missing flags value counts as no exclusions, so the chunk is written.
		if ((options.__nec0dc7c41ee9b81c28dc5e37().GetValueOrDefault() & PngExcludeFlags.ExcludePhysicalChunk) == PngExcludeFlags.ExcludePhysicalChunk)
			return;

		hmk.bjpt(metadata).bjpu(chunkDataBuffer);
		WriteChunk(stream, ChunkKind.Physical, chunkDataBuffer, 0, 9);
	}

	private void WriteExifChunk(Stream stream, HuffmanTableSet metadata)
	{
		if ((options.__nec0dc7c41ee9b81c28dc5e37().GetValueOrDefault() & PngExcludeFlags.ExcludeExifChunk) == PngExcludeFlags.ExcludeExifChunk)
			return;

		// Nothing is written when there is no Exif data or its autv collection is empty.
		if (metadata.lox() == null || metadata.lox().autv().Count == 0)
			return;

		metadata.lpg();
		WriteChunk(stream, ChunkKind.Exif, metadata.lox().auua());
	}

	private byte[] Compress(byte[] data)
	{
		using (var memoryStream = new MemoryStream())
		{
			using (var zlibStream = new ZlibWriteStream(memoryStream, CompressionLevelExtensions.rww(options.__n6d1d24abbd992a3bb5d45451()), true))
				zlibStream.Write(new ReadOnlySpan<byte>(data));

			return memoryStream.ToArray();
		}
	}

	private void WriteGammaChunk(Stream stream)
	{
		if ((options.__nec0dc7c41ee9b81c28dc5e37().GetValueOrDefault() & PngExcludeFlags.ExcludeGammaChunk) == PngExcludeFlags.ExcludeGammaChunk)
			return;

		// A null or non-positive gamma writes nothing, because the lifted > comparison is false
		// for null.
		if (options.__n08ef90d2d46d5aa4b5d69e87() > 0f)
		{
			// Gamma is stored times 100000 and truncated by the cast; for example, 0.5 becomes
			// 50000.
			uint gamma = (uint)(options.__n08ef90d2d46d5aa4b5d69e87().Value * 100000f);
			BinaryPrimitives.WriteUInt32BigEndian(chunkDataBuffer.AsSpan(0, 4), gamma);
			WriteChunk(stream, ChunkKind.Gamma, chunkDataBuffer, 0, 4);
		}
	}

	private void WriteTransparencyChunk(Stream stream, ParagraphSettings settings)
	{
		// When GetKeepTogether is false, no transparency chunk is written at all.
		if (!settings.GetKeepTogether())
			return;

		Span<byte> buffer = chunkDataBuffer.AsSpan();
		if (settings.GetSpacing() == ColorType.Rgb)
		{
			// With 16-bit samples the color is three big-endian 16-bit values, 6 bytes in total.
			if (settings.GetBorderStyle().HasValue && use16Bit)
			{
				ColorSwatch color = settings.GetBorderStyle().Value;
				BinaryPrimitives.WriteUInt16BigEndian(buffer, color.adet);
				BinaryPrimitives.WriteUInt16BigEndian(buffer.Slice(2, 2), color.adeu);
				BinaryPrimitives.WriteUInt16BigEndian(buffer.Slice(4, 2), color.adev);
				WriteChunk(stream, ChunkKind.Transparency, chunkDataBuffer, 0, 6);
				return;
			}

			if (settings.GetSpacingAfter().HasValue)
			{
				// Each 8-bit sample goes in the low byte of a 2-byte field, so Clear zeroes the
				// high bytes at offsets 0, 2 and 4.
				buffer.Clear();
				FontSpacing color = settings.GetSpacingAfter().Value;
				buffer[1] = color.babn;
				buffer[3] = color.babo;
				buffer[5] = color.babp;
				WriteChunk(stream, ChunkKind.Transparency, chunkDataBuffer, 0, 6);
			}
		}
		else if (settings.GetSpacing() == ColorType.Grayscale)
		{
			if (settings.GetMargin().HasValue && use16Bit)
			{
				BinaryPrimitives.WriteUInt16BigEndian(buffer, settings.GetMargin().Value.__nc912c6dfd966665a62d6b613());
				WriteChunk(stream, ChunkKind.Transparency, chunkDataBuffer, 0, 2);
				return;
			}

			PixelColor? gray = settings.GetBorderWidth();
			if (gray.HasValue)
			{
				buffer.Clear();
				// The 8-bit gray value goes in the low byte of a 2-byte field, and Clear has
				// already zeroed the high byte.
				buffer[1] = settings.GetBorderWidth().Value.__nc912c6dfd966665a62d6b613();
				WriteChunk(stream, ChunkKind.Transparency, chunkDataBuffer, 0, 2);
			}
		}
	}

	private void WriteDataChunks<TPixel>(ImageFrame<TPixel> frame, PaletteProvider<TPixel> palette, Stream stream)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		// The dispose order matters: the zlib stream closes first and flushes its last compressed
		// bytes into dataStream, whose own disposal then writes any remaining buffered bytes as a
		// final data chunk.
		using (var dataStream = new ImageDataStream(this, stream))
		using (var zlibStream = new ZlibWriteStream(dataStream, CompressionLevelExtensions.rww(options.__n6d1d24abbd992a3bb5d45451()), true))
		{
			// Adam7 has separate paths split by palette use, while EncodePixels handles both the
			// palette and the direct case.
			if (options.__ne1055053b94af8f216f84312() == InterlaceMethod.Adam7)
			{
				if (palette != null)
					EncodeAdam7IndexedPixels(palette, zlibStream);
				else
					EncodeAdam7Pixels(frame, zlibStream);
			}
			else
			{
				EncodePixels(frame, palette, zlibStream);
			}
		}
	}

	private void WriteEndChunk(Stream stream)
	{
		// The end chunk has no data; WriteChunk still emits a zero length, the type and a CRC over
		// the type alone.
		WriteChunk(stream, ChunkKind.End, default);
	}

	private void WriteChunk(Stream stream, ChunkKind type, Span<byte> data)
	{
		WriteChunk(stream, type, data, 0, data.Length);
	}

	private void WriteChunk(Stream stream, ChunkKind type, Span<byte> data, int offset, int length)
	{
		BinaryPrimitives.WriteInt32BigEndian(chunkHeaderBuffer, length);
		BinaryPrimitives.WriteUInt32BigEndian(chunkHeaderBuffer.AsSpan(4, 4), (uint)type);
		stream.Write(chunkHeaderBuffer, 0, 8);

		// The CRC covers the type and the data but not the length field.
		uint crc = fws.bauw(chunkHeaderBuffer.AsSpan(4, 4));
		// A default span or a zero length produces only the header and the CRC.
		if (data != default && length > 0)
		{
			StreamExtensions4.WriteExactly(stream, data, offset, length);
			crc = fws.bauw(crc, data.Slice(offset, length));
		}

		// Reusing the header buffer for the CRC is safe because the header bytes have already been
		// written.
		BinaryPrimitives.WriteUInt32BigEndian(chunkHeaderBuffer, crc);
		stream.Write(chunkHeaderBuffer, 0, 4);
	}

	private int CalculateScanlineLength(int pixelWidth)
	{
		// Rounds the bit count up to whole bytes. For example, width 3 at bitDepth 1 with
		// bytesPerPixel 1 gives 3 bits, padded to 8, so 1 byte; width 10 at depth 8 with
		// bytesPerPixel 3 gives 240 bits, so 30 bytes.
		int divisor = bitDepth == 16 ? 16 : 8;
		int scanlineLength = pixelWidth * bitDepth * bytesPerPixel;
		int remainder = scanlineLength % divisor;
		if (remainder != 0)
			scanlineLength += divisor - remainder;

		return scanlineLength / divisor;
	}

	private void SwapScanlineBuffers()
	{
		// Only the owners are swapped, not their contents, so the row just filled becomes the
		// previous row without copying.
		IMemoryOwner<byte> temp = currentScanline;
		currentScanline = previousScanline;
		previousScanline = temp;
	}

	private static void Swap<T>(ref Span<T> first, ref Span<T> second)
	{
		Span<T> temp = second;
		second = first;
		first = temp;
	}

	private sealed partial class ImageDataStream : Stream
	{
		private readonly PngChunkWriter writer;
		private readonly Stream innerStream;
		private IMemoryOwner<byte> buffer;
		private int bufferedLength;

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Flush()
		{
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			// The flush runs only when disposing and at most once, since buffer is set to null
			// afterwards.
			if (disposing && buffer != null)
			{
				if (bufferedLength > 0)
					WriteDataChunk();

				buffer.Dispose();
				buffer = null;
			}

			base.Dispose(disposing);
		}
	}
}
