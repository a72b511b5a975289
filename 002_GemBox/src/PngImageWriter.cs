/*
 * Encodes raster frames as PNG. A static table maps each supported pixel format to a PNG color
 * type and bit depth, with a converter where the source layout differs, and WritePixels hands the
 * frame's size, resolution, palette and pixel bytes to WriteImage. Chunks are written as a
 * big-endian length, then type and body through checksumStream, then the checksum. ChunkScope
 * emits whatever was collected in chunkBuffer when disposed, and IdatStream splits a long data
 * stream into IDAT chunks; both reset the shared buffer and checksum after each chunk.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

internal sealed partial class PngImageWriter : EncoderBase<PixelDescriptor>
{
	#region Fields

	private static readonly Dictionary<ImageFormat3, ResourceMap<PixelFormat3, PixelDescriptor>> formatTable;
	private MemoryStream chunkBuffer;
	private Crc32Stream checksumStream;
	private PngFilterType? colorType;
	private int? channelCount;

	#endregion

	#region Constructors

	public PngImageWriter(Stream stream) : base(new EncodeJob(stream, ImageFormat3.Png, 0, false))
	{
		chunkBuffer = new MemoryStream();
		checksumStream = new Crc32Stream(stream, true);
		bbus(false);
	}

	static PngImageWriter()
	{
		var map = new ResourceMap<PixelFormat3, PixelDescriptor>();
		// Each entry pairs a source format with the PNG color type and bit depth written; a
		// converter is attached only where the source layout must change first.
		map.AddEntry(PixelFormat3.BlackWhite, new PixelDescriptor(ColorType2.Grayscale, 1));
		map.AddEntry(PixelFormat3.Gray2, new PixelDescriptor(ColorType2.Grayscale, 2));
		map.AddEntry(PixelFormat3.Gray4, new PixelDescriptor(ColorType2.Grayscale, 4));
		map.AddEntry(PixelFormat3.Gray8, new PixelDescriptor(ColorType2.Grayscale, 8));
		map.AddEntry(PixelFormat3.Gray16, new PixelDescriptor(ColorType2.Grayscale, 16), PixelConverter2.mur);
		map.AddEntry(PixelFormat3.Indexed1, new PixelDescriptor(ColorType2.IndexedColor, 1));
		map.AddEntry(PixelFormat3.Indexed2, new PixelDescriptor(ColorType2.IndexedColor, 2));
		map.AddEntry(PixelFormat3.Indexed4, new PixelDescriptor(ColorType2.IndexedColor, 4));
		map.AddEntry(PixelFormat3.Indexed8, new PixelDescriptor(ColorType2.IndexedColor, 8));
		map.AddEntry(PixelFormat3.Rgb24, new PixelDescriptor(ColorType2.Truecolor, 8));
		map.AddEntry(PixelFormat3.Bgra32, new PixelDescriptor(ColorType2.TruecolorAlpha, 8), PixelConverter2.mud);
		map.AddEntry(PixelFormat3.Pbgra32, new PixelDescriptor(ColorType2.TruecolorAlpha, 8), PixelConverter2.muz(PixelConverter2.mtr, PixelConverter2.mud));
		map.AddEntry(PixelFormat3.Rgb48, new PixelDescriptor(ColorType2.Truecolor, 16), PixelConverter2.mut);
		map.AddEntry(PixelFormat3.Rgba64, new PixelDescriptor(ColorType2.TruecolorAlpha, 16), PixelConverter2.muu);
		map.AddEntry(PixelFormat3.Prgba64, new PixelDescriptor(ColorType2.TruecolorAlpha, 16), PixelConverter2.muz(PixelConverter2.mua, PixelConverter2.muu));
		// PNG has no CMYK color type, so Cmyk32 is written as 8-bit truecolor after a composed
		// conversion.
		map.AddEntry(PixelFormat3.Cmyk32, new PixelDescriptor(ColorType2.Truecolor, 8), PixelConverter2.muz(PixelConverter2.mub, PixelConverter2.mtl));

		var table = new Dictionary<ImageFormat3, ResourceMap<PixelFormat3, PixelDescriptor>>();
		table.Add(ImageFormat3.Png, map);
		formatTable = table;
	}

	#endregion

	public PngFilterType GetColorType()
	{
		// Until SetColorType is called this returns PngFilterType.Adaptive.
		return colorType.GetValueOrDefault(PngFilterType.Adaptive);
	}

	public void SetColorType(PngFilterType value)
	{
		colorType = value;
	}

	public int GetChannelCount()
	{
		// Until SetChannelCount is called this returns 2.
		return channelCount.GetValueOrDefault(2);
	}

	public void SetChannelCount(int value)
	{
		channelCount = value;
	}

	protected override IDictionary<ImageFormat3, ResourceMap<PixelFormat3, PixelDescriptor>> GetFormatTable()
	{
		return formatTable;
	}

	protected override int GetPixelSize(PixelDescriptor descriptor)
	{
		return descriptor.GetBitsPerPixel();
	}

	protected override void WritePixels(RasterImageFrame frame, ArraySegment<byte> pixels, PixelDescriptor sourceDescriptor, PixelDescriptor targetDescriptor, PixelFormat3 format)
	{
		// The segment is trimmed to stride times pixel height, so bytes past the last row are not
		// passed on.
		var pixelData = new ArraySegment<byte>(
			pixels.Array,
			pixels.Offset,
			PixelFormatExtensions.ComputeStride(targetDescriptor.GetBitsPerPixel(), frame.__nc4b9d14dbab6598351e501c1()) * frame.GetPixelHeight());

		WriteImage(
			frame.__nc4b9d14dbab6598351e501c1(),
			frame.GetPixelHeight(),
			targetDescriptor,
			frame.GetHorizontalDpi(),
			frame.GetVerticalDpi(),
			frame.GetRawData(),
			false,
			default(ColorKeyValue?),
			frame.GetPaints(),
			null,
			pixelData,
			null,
			Array.Empty<KeyValuePair<string, string>>());
	}

	private static PngFilterType SelectFilterType(PixelDescriptor descriptor)
	{
		// Depths below 8 bits use None; all others use Adaptive.
		if (descriptor.Bits < 8)
			return PngFilterType.None;
		return PngFilterType.Adaptive;
	}

	public override void Dispose()
	{
		// chunkBuffer doubles as the disposed flag, so a second Dispose skips the stream disposals
		// but still calls base.Dispose.
		if (chunkBuffer != null)
		{
			chunkBuffer.Dispose();
			checksumStream.Dispose();
			chunkBuffer = null;
			checksumStream = null;
		}
		base.Dispose();
	}

	private ChunkScope BeginChunk(ChunkType type)
	{
		return new ChunkScope(this, type);
	}

	private void WriteChunk(ChunkType type, byte[] buffer, int offset, int count)
	{
		// The length goes straight to the output while type and data go through checksumStream, so
		// the checksum covers only those two, as the PNG format requires; it is then appended and
		// reset for the next chunk.
		StreamExtensions2.WriteInt32BigEndian(bbup(), count);
		StreamExtensions2.WriteInt32BigEndian(checksumStream, (int)type);
		checksumStream.Write(buffer, offset, count);
		checksumStream.AppendChecksum(bbup());
		checksumStream.ResetChecksum();
	}

	private sealed class IdatStream : Stream
	{
		private readonly PngImageWriter owner;
		private byte[] buffer;
		private int length;

		internal IdatStream(PngImageWriter owner)
		{
			this.owner = owner;
			// Chunk size follows the rented array's length, which is at least 65536 bytes.
			this.buffer = ArrayPool<byte>.Shared.Rent(65536);
		}

		public override bool CanRead => false;

		public override bool CanSeek => false;

		public override bool CanWrite => true;

		public override long Length => throw new NotSupportedException();

		public override long Position
		{
			get => throw new NotSupportedException();
			set => throw new NotSupportedException();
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

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Copies what fits, emits a full buffer as one IDAT chunk, and repeats; e.g. 100,000
			// bytes into an empty 65,536-byte buffer emit one full chunk and leave 34,464 bytes
			// pending.
			while (count > 0)
			{
				int chunkLength = Math.Min(this.buffer.Length - length, count);
				Buffer.BlockCopy(buffer, offset, this.buffer, length, chunkLength);
				length += chunkLength;
				offset += chunkLength;
				count -= chunkLength;
				if (length == this.buffer.Length)
					FlushChunk();
			}
		}

		public override void WriteByte(byte value)
		{
			// The buffer is flushed whenever it fills, so length is always below its size here.
			buffer[length++] = value;
			if (length == buffer.Length)
				FlushChunk();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && buffer != null)
			{
				// The last, partial chunk is written only on dispose, so this stream must be
				// disposed before any later chunk is written.
				if (length > 0)
					FlushChunk();
				// Returning the array and nulling the field make a second Dispose skip this block.
				ArrayPool<byte>.Shared.Return(buffer, false);
				buffer = null;
			}
			base.Dispose(disposing);
		}

		private void FlushChunk()
		{
			owner.WriteChunk(ChunkType.IDAT, buffer, 0, length);
			length = 0;
		}
	}

	/// <summary>
	/// Returned by BeginChunk; the chunk body must be written into chunkBuffer while the scope is
	/// open, and disposing the scope emits the chunk.
	/// </summary>
	private readonly struct ChunkScope : IDisposable
	{
		private readonly PngImageWriter owner;
		private readonly ChunkType type;

		internal ChunkScope(PngImageWriter owner, ChunkType type)
		{
			this.owner = owner;
			this.type = type;
		}

		public void Dispose()
		{
			MemoryStream buffer = owner.chunkBuffer;
			Stream output = owner.bbup();
			Crc32Stream checksumStream = owner.checksumStream;
			int length = (int)buffer.Length;
			StreamExtensions2.WriteInt32BigEndian(output, length);
			StreamExtensions2.WriteInt32BigEndian(checksumStream, (int)type);
			// GetBuffer avoids a copy but may hold unused capacity, so only the first length bytes
			// are written.
			checksumStream.Write(buffer.GetBuffer(), 0, length);
			checksumStream.AppendChecksum(output);
			// Clearing the buffer and checksum lets the next chunk start empty.
			buffer.SetLength(0L);
			checksumStream.ResetChecksum();
		}
	}
}
