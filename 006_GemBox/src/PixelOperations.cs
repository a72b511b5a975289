/*
 * Writes the chunks of a PNG stream, where each chunk is a big-endian length, a four-byte type,
 * the data and a CRC, built in two small reusable buffers. Header, physical, Exif, gamma and
 * transparency chunks are filled from the encoder options and image data, and the physical, Exif
 * and gamma chunks can be skipped through ChunkExclusion flags. Pixel data passes through a
 * deflate stream into an ImageDataStream, which holds written bytes in an owned buffer and hands
 * them on when disposed. Two row buffers hold the current and previous scanline; they can be
 * swapped and are released by Dispose.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using GemBox;
using SkiaSharp;

#nullable restore

internal sealed partial class PixelOperations : ImageEncoderBase, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly MemoryPool memoryPool;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ExecutionSettings settings;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EncoderOptions options;

	/// <summary>
	/// Reused for every chunk: it first holds the length and type, and after those eight bytes are
	/// written its first four bytes hold the CRC.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] chunkHeaderBuffer = new byte[8];

	/// <summary>
	/// Shared by the header (13 bytes), physical (9), gamma (4) and transparency (6 or 2) chunks;
	/// each writer overwrites and sends only its own prefix, so stale bytes past that length are
	/// never written.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] chunkDataBuffer = new byte[16];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte bitDepth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool use16Bit;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int channelCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int height;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IMemoryOwner<byte> currentRowBuffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IMemoryOwner<byte> previousRowBuffer;

	public PixelOperations(MemoryPool model, ExecutionSettings imageInfo, EncoderOptions imageState)
	{
		memoryPool = model;
		settings = imageInfo;
		options = imageState;
	}

	/// <summary>
	/// Releases both row buffers and sets them to null, so a second Dispose finds null and does
	/// nothing.
	/// </summary>
	public void Dispose()
	{
		currentRowBuffer?.Dispose();
		previousRowBuffer?.Dispose();

		currentRowBuffer = null!;
		previousRowBuffer = null!;
	}

	private static void ProcessImage<TPixel>(Image<TPixel> image)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		image.mhk(new fdq<TPixel>(PixelRowProcessor<TPixel>.bhxr.ProcessRows));
	}

	private void CollectAndFilterRow<TPixel>(ReadOnlySpan<TPixel> bottomRow, ref Span<byte> current, ref Span<byte> previous, OwnedBuffer<TPixel>? paletteQuantizer, int pass)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		bhwh<TPixel>(bottomRow, paletteQuantizer, pass);
		bhwi(ref current, ref previous);
	}

	private void WriteHeaderChunk(Stream targetStream)
	{
		// Both option values are read through Nullable Value, so they must be set before the
		// header is written, or InvalidOperationException is thrown.
		var header = new HeaderData(width, height, bitDepth, options.__nb4b08519df7598e25e974ef0()!.Value, 0, 0, options.__n163be1df520cc1eb5792d5b6()!.Value);
		header.cgqk(chunkDataBuffer);
		WriteChunk(targetStream, ChunkType2.Header, chunkDataBuffer, 0, 13);
	}

	private void WritePhysicalChunk(Stream targetStream, ImageEncoderContext skImage)
	{
		if ((options.__n6bb5cc38cf1520fd5ceece99() & ChunkExclusion.ExcludePhysicalChunk) == ChunkExclusion.ExcludePhysicalChunk)
			return;

		var physical = PhysicalData.cgsh(skImage);
		physical.cgsi(chunkDataBuffer);
		WriteChunk(targetStream, ChunkType2.Physical, chunkDataBuffer, 0, 9);
	}

	private void WriteExifChunk(Stream targetStream, ImageEncoderContext skImage)
	{
		if ((options.__n6bb5cc38cf1520fd5ceece99() & ChunkExclusion.ExcludeExifChunk) == ChunkExclusion.ExcludeExifChunk)
			return;

		// No chunk is written when there are no PDF options or their apgl collection is empty;
		// ApplyPdfOptions runs before apgq supplies the chunk bytes.
		if (skImage.GetPdfOptions() is null || skImage.GetPdfOptions().apgl().Count == 0)
			return;

		skImage.ApplyPdfOptions();
		WriteChunk(targetStream, ChunkType2.Exif, skImage.GetPdfOptions().apgq());
	}

	private byte[] Compress(byte[] uncompressed)
	{
		using MemoryStream unzippedStream = new();

		var zLibFormat = CompressionLevelMap.aiix(options.__n83526f77c4a7d5e2cbda1688());
		// The inner using closes the compression stream before ToArray, so output still buffered
		// inside it reaches the memory stream.
		using (DeflateStream2 zlibStream = new(unzippedStream, zLibFormat, true))
		{
			StreamExtensions2.afvy(zlibStream, uncompressed.AsSpan());
		}

		var zipped = unzippedStream.ToArray();
		return zipped;
	}

	private void WriteGammaChunk(Stream targetStream)
	{
		if ((options.__n6bb5cc38cf1520fd5ceece99() & ChunkExclusion.ExcludeGammaChunk) == ChunkExclusion.ExcludeGammaChunk)
			return;

		// A missing or non-positive gamma writes nothing.
		if ((options.__nd4d8db2cc9d8b1065f5f5cfb() ?? 0) <= 0)
			return;

		// Stored as an unsigned integer times 100000 and truncated by the cast, so a gamma of 0.5
		// is written as 50000.
		var actualGamma = (uint)(options.__nd4d8db2cc9d8b1065f5f5cfb()! * 100000);

		BinaryPrimitives.WriteUInt32BigEndian(chunkDataBuffer.AsSpan(0, 4), actualGamma);
		WriteChunk(targetStream, ChunkType2.Gamma, chunkDataBuffer, 0, 4);
	}

	private void WriteTransparencyChunk(Stream targetStream, Config paletteImage)
	{
		// Nothing is written when biml is false, or for color types other than RGB and grayscale.
		if (!paletteImage.biml())
			return;

		Span<byte> bytes = chunkDataBuffer.AsSpan();

		if (paletteImage.bilx() == PngColorType.Rgb)
		{
			// With use16Bit and a 16-bit colour, three big-endian 16-bit samples are written;
			// otherwise the three 8-bit values go into the low byte of each 2-byte field after
			// clearing, so (255, 0, 10) becomes 00 FF 00 00 00 0A.
			if (paletteImage.bimf() is NormalizedVector4SourceK color && use16Bit)
			{
				BinaryPrimitives.WriteUInt16BigEndian(bytes, color.byrl);
				BinaryPrimitives.WriteUInt16BigEndian(bytes.Slice(2, 2), color.byrm);
				BinaryPrimitives.WriteUInt16BigEndian(bytes.Slice(4, 2), color.byrn);

				WriteChunk(targetStream, ChunkType2.Transparency, chunkDataBuffer, 0, 6);
			}
			else if (paletteImage.bimd() is NormalizedVector4SourceJ entry)
			{
				bytes.Clear();
				bytes[1] = entry.ayot;
				bytes[3] = entry.ayou;
				bytes[5] = entry.ayov;

				WriteChunk(targetStream, ChunkType2.Transparency, chunkDataBuffer, 0, 6);
			}
		}
		else if (paletteImage.bilx() == PngColorType.Grayscale)
		{
			// Grayscale follows the same rule with one 2-byte sample: a 16-bit value is written
			// directly, and an 8-bit value goes in the low byte.
			if (paletteImage.bimj().HasValue && use16Bit)
			{
				BinaryPrimitives.WriteUInt16BigEndian(bytes, paletteImage.bimj()!.Value.__nfb3270455499623db3f82d12());

				WriteChunk(targetStream, ChunkType2.Transparency, chunkDataBuffer, 0, 2);
			}
			else if (paletteImage.bimh() is not null)
			{
				bytes.Clear();
				bytes[1] = paletteImage.bimh()!.Value.__nfb3270455499623db3f82d12();

				WriteChunk(targetStream, ChunkType2.Transparency, chunkDataBuffer, 0, 2);
			}
		}
	}

	private void WriteDataChunks<TPixel>(Image<TPixel> image, OwnedBuffer<TPixel>? paletteQuantizer, Stream targetStream)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		// The inner using disposes the deflate stream before the chunk stream, whose Dispose hands
		// on any remaining buffered bytes, so the deflate stream's final output reaches the chunk
		// stream before it is released.
		Stream chunkStream = new ImageDataStream(this, targetStream);
		using (chunkStream)
		{
			var zLibFormat = CompressionLevelMap.aiix(options.__n83526f77c4a7d5e2cbda1688());
			DeflateStream2 zlibStream = new DeflateStream2(chunkStream, zLibFormat, true);
			using (zlibStream)
			{
				// Adam7 takes bhxa when a palette quantizer is given and bhwz otherwise;
				// non-interlaced output sends both cases to bhwy.
				if (options.__n163be1df520cc1eb5792d5b6() == InterlaceMode.Adam7)
				{
					if (paletteQuantizer is not null)
						bhxa(paletteQuantizer, zlibStream);
					else
						bhwz(image, zlibStream);
				}
				else
				{
					bhwy(image, paletteQuantizer, zlibStream);
				}
			}
		}
	}

	private void WriteEndChunk(Stream targetStream)
	{
		// An empty span gives a length of 0 and a CRC over the type bytes alone.
		WriteChunk(targetStream, ChunkType2.End, default);
	}

	private void WriteChunk(Stream targetStream, ChunkType2 marker, Span<byte> bytes)
	{
		WriteChunk(targetStream, marker, bytes, 0, bytes.Length);
	}

	/// <summary>
	/// The CRC covers the type and the data but not the length field, as PNG requires.
	/// </summary>
	private void WriteChunk(Stream targetStream, ChunkType2 marker, Span<byte> bytes, int start, int length)
	{
		BinaryPrimitives.WriteInt32BigEndian(chunkHeaderBuffer, length);
		BinaryPrimitives.WriteUInt32BigEndian(chunkHeaderBuffer.AsSpan(4, 4), (uint)marker);

		targetStream.Write(chunkHeaderBuffer, 0, 8);

		var crc32 = Checksum.asbv(chunkHeaderBuffer.AsSpan(4, 4));

		// Data is written and added to the CRC only when the span is not the default one and
		// length is positive.
		if (bytes != (Span<byte>)null! && length > 0)
		{
			StreamExtensions2.afvy(targetStream, bytes, start, length);
			crc32 = Checksum.asbv(crc32, bytes.Slice(start, length));
		}

		BinaryPrimitives.WriteUInt32BigEndian(chunkHeaderBuffer, crc32);

		targetStream.Write(chunkHeaderBuffer, 0, 4);
	}

	/// <summary>
	/// Rounds the row's bit count up to whole units of 8 bits, or of 16 bits at depth 16: width 3
	/// at depth 1 with one channel gives 3 bits, padded to 8, so the result is 1.
	/// </summary>
	private int CalculateScanlineLength(int width)
	{
		int pixelDepth = (bitDepth == 16) ? 16 : 8;

		var bitsPerRow = width * bitDepth * channelCount;
		var trailingBits = bitsPerRow % pixelDepth;
		if (trailingBits != 0)
			bitsPerRow += pixelDepth - trailingBits;

		return bitsPerRow / pixelDepth;
	}

	private void SwapRowBuffers()
	{
		(currentRowBuffer, previousRowBuffer) = (previousRowBuffer, currentRowBuffer);
	}

	private static void Swap<T>(ref Span<T> left, ref Span<T> right)
	{
		var temp = right;
		right = left;
		left = temp;
	}

	private sealed partial class ImageDataStream : Stream
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PixelOperations encoder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Stream innerStream;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IMemoryOwner<byte> buffer;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int bufferLength;

		/// <summary>
		/// Write-only and forward-only: reads, seeks, SetLength, Length and Position throw
		/// NotSupportedException, and Flush does nothing.
		/// </summary>
		public override bool CanRead => false;
		public override bool CanSeek => false;
		public override bool CanWrite => true;

		public override long Length => throw new NotSupportedException();

		public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

		public override void Flush()
		{ }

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
			// Pending bytes are passed to bhxk before the buffer is released; the null check makes
			// a repeated Dispose skip this step.
			if (disposing && buffer is not null)
			{
				if (bufferLength > 0)
					bhxk();

				buffer.Dispose();
				buffer = null!;
			}

			base.Dispose(disposing);
		}
	}
}
