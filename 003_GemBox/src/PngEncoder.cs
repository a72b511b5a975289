/*
 * Encodes bitmaps as PNG by mapping each supported source pixel format to a PNG color type and bit
 * depth, with conversion filters where the source layout differs. Each chunk starts with a
 * big-endian length written straight to the output stream, then its type and data go through
 * chunkWriter, followed by the CRC that chunkWriter writes and then resets. IdatStream splits
 * large image data into IDAT chunks the size of its buffer. ChunkWriteScope emits whatever was
 * collected in idatMS as one chunk when it is disposed.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A helper class to simplify writing PNG files.
/// see: http://www.w3.org/TR/PNG/
/// </summary>
internal sealed partial class PngEncoder : EncoderBase<PixelFormat>
{
	/// <summary>
	/// Only default(ImageFormat) has an entry, and it is filled once by the static constructor.
	/// </summary>
	private static readonly Dictionary<ImageFormat, ResultDictionary<PixelFormat2, PixelFormat>> formatTable;
	/// <summary>
	/// Shared buffer for ChunkWriteScope: the content for one chunk collects here and is emptied
	/// after that chunk is written.
	/// </summary>
	private MemoryStream idatMS;
	private ChunkWriter chunkWriter;
	private FilterMethod? filterOverride;
	private int? compressionLevel;

	public PngEncoder(Stream stream): base(new ReadOptions(stream, ImageFormat.Png, 0, false))
	{
		idatMS = new MemoryStream();
		chunkWriter = new ChunkWriter(stream, true);
		SetSuppress16To8BitShift(false);
	}

	static PngEncoder()
	{
		Dictionary<ImageFormat, ResultDictionary<PixelFormat2, PixelFormat>> table = new Dictionary<ImageFormat, ResultDictionary<PixelFormat2, PixelFormat>>();
		ResultDictionary<PixelFormat2, PixelFormat> formats = new ResultDictionary<PixelFormat2, PixelFormat>();
		formats.AddResult(PixelFormat2.BlackWhite, new PixelFormat(ColorType.Grayscale, 1));
		formats.AddResult(PixelFormat2.Gray2, new PixelFormat(ColorType.Grayscale, 2));
		formats.AddResult(PixelFormat2.Gray4, new PixelFormat(ColorType.Grayscale, 4));
		formats.AddResult(PixelFormat2.Gray8, new PixelFormat(ColorType.Grayscale, 8));
		// PNG stores 16-bit samples big-endian, so 16-bit formats get byte swaps. BGR-ordered
		// sources swap red and blue, and premultiplied sources are unpremultiplied first. CMYK is
		// converted to BGR and then swapped to RGB, leaving 8-bit truecolor.
		formats.AddResultWithOptions(PixelFormat2.Gray16, new PixelFormat(ColorType.Grayscale, 16), BitmapFilter.SwapBytes16);
		formats.AddResult(PixelFormat2.Indexed1, new PixelFormat(ColorType.IndexedColor, 1));
		formats.AddResult(PixelFormat2.Indexed2, new PixelFormat(ColorType.IndexedColor, 2));
		formats.AddResult(PixelFormat2.Indexed4, new PixelFormat(ColorType.IndexedColor, 4));
		formats.AddResult(PixelFormat2.Indexed8, new PixelFormat(ColorType.IndexedColor, 8));
		formats.AddResult(PixelFormat2.Rgb24, new PixelFormat(ColorType.Truecolor, 8));
		formats.AddResultWithOptions(PixelFormat2.Bgra32, new PixelFormat(ColorType.TruecolorWithAlpha, 8), BitmapFilter.SwapRedBlue32);
		formats.AddResultWithOptions(PixelFormat2.Pbgra32, new PixelFormat(ColorType.TruecolorWithAlpha, 8), BitmapFilter.Combine(BitmapFilter.Unpremultiply32, BitmapFilter.SwapRedBlue32));
		formats.AddResultWithOptions(PixelFormat2.Rgb48, new PixelFormat(ColorType.Truecolor, 16), BitmapFilter.SwapBytes48);
		formats.AddResultWithOptions(PixelFormat2.Rgba64, new PixelFormat(ColorType.TruecolorWithAlpha, 16), BitmapFilter.SwapBytes64);
		formats.AddResultWithOptions(PixelFormat2.Prgba64, new PixelFormat(ColorType.TruecolorWithAlpha, 16), BitmapFilter.Combine(BitmapFilter.Unpremultiply64, BitmapFilter.SwapBytes64));
		formats.AddResultWithOptions(PixelFormat2.Cmyk32, new PixelFormat(ColorType.Truecolor, 8), BitmapFilter.Combine(BitmapFilter.CmykToBgr, BitmapFilter.SwapRedBlue24));
		table.Add(default(ImageFormat), formats);
		formatTable = table;
	}

	public FilterMethod GetFilterOverride()
	{
		// An unset override reports Adaptive, and an unset compression level reports 2.
		return filterOverride.GetValueOrDefault(FilterMethod.Adaptive);
	}

	public void SetFilterOverride(FilterMethod value)
	{
		filterOverride = value;
	}

	public int GetCompressionLevel()
	{
		return compressionLevel.GetValueOrDefault(2);
	}

	public void SetCompressionLevel(int value)
	{
		compressionLevel = value;
	}

	protected override IDictionary<ImageFormat, ResultDictionary<PixelFormat2, PixelFormat>> GetFormatTable()
	{
		return formatTable;
	}

	protected override int GetBytesPerPixel(PixelFormat format)
	{
		return format.GetBitsPerPixel();
	}

	protected override void EncodeScanline(FilterPipeline pipeline, ArraySegment<byte> pixels, PixelFormat sourceFormat, PixelFormat targetFormat, PixelFormat2 pixelFormat)
	{
		int width = pipeline.GetWidth();
		int height = pipeline.GetHeight();
		// The pixel segment is cut to exactly stride times height bytes from its offset, so
		// trailing bytes in the caller's array are not encoded. The call passes no text entries.
		int length = PixelFormatExtensions.GetStride(targetFormat.GetBitsPerPixel(), width) * height;
		WriteImage(width, height, targetFormat, pipeline.GetHorizontalResolution(), pipeline.GetVerticalResolution(), pipeline.GetPalette(), false, null, pipeline.GetColorContext(), null, new ArraySegment<byte>(pixels.Array, pixels.Offset, length), null, Array.Empty<KeyValuePair<string, string>>());
	}

	private static FilterMethod GetDefaultFilter(PixelFormat format)
	{
		// Depths below eight bits, such as 1-, 2- and 4-bit grayscale or indexed, get no
		// filtering; other depths use Adaptive.
		if (format.BitDepth < 8)
			return FilterMethod.None;
		return FilterMethod.Adaptive;
	}

	public override void Dispose()
	{
		// The null check makes a second call skip straight to base.Dispose.
		if (idatMS != null)
		{
			idatMS.Dispose();
			chunkWriter.Dispose();
			idatMS = null;
			chunkWriter = null;
		}
		base.Dispose();
	}

	private ChunkWriteScope BeginChunk(ChunkType chunkType)
	{
		return new ChunkWriteScope(this, chunkType);
	}

	private void WriteChunk(ChunkType chunkType, byte[] chunkData, int offset, int length)
	{
		// The length goes straight to the stream while the type and data go through chunkWriter,
		// so only type and data feed the CRC, as PNG requires. ResetCrc clears it for the next
		// chunk.
		StreamHelper2.ToBigEndianBytes(GetStream(), length); // Write the length of the chunk
		StreamHelper2.ToBigEndianBytes(chunkWriter, (int)chunkType);

		chunkWriter.Write(chunkData, offset, length);
		chunkWriter.WriteChunkTypeCrc(GetStream());
		chunkWriter.ResetCrc();
	}

	private sealed class IdatStream: Stream
	{
		private readonly PngEncoder _pngWriter;
		private byte[] array;
		private int idx;

		internal IdatStream(PngEncoder pngWriter)
		{
			_pngWriter = pngWriter;
			// Chunks are flushed when this rented buffer fills, so its actual length, at least
			// 65536, sets the IDAT chunk size.
			array = ArrayPool<byte>.Shared.Rent(65536);
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		public override void Flush() { /* do nothing */ }
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }

		public override void Write(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				// Copies as much as fits. With a 65536-byte buffer, writing 100000 bytes emits one
				// full chunk and keeps 34464 bytes buffered until the next fill or Dispose.
				int n = Math.Min(array.Length - idx, count);
				Buffer.BlockCopy(buffer, offset, array, idx, n);
				idx += n;
				offset += n;
				count -= n;
				if (idx == array.Length)
					FlushChunk();
			}
		}

		public override void WriteByte(byte v)
		{
			array[idx++] = v;
			if (idx == array.Length)
				FlushChunk();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && array != null)
			{
				// The final partial chunk is written only here, so the stream must be disposed for
				// its last bytes to reach the output. An empty buffer writes nothing.
				if (idx > 0)
					FlushChunk();

				// Setting array to null afterwards means repeated Dispose calls return the buffer
				// to the pool only once.
				ArrayPool<byte>.Shared.Return(array);
				array = null;
			}

			base.Dispose(disposing);
		}

		private void FlushChunk()
		{
			_pngWriter.WriteChunk(ChunkType.IDAT, array, 0, idx);
			idx = 0;
		}
	}

	private readonly struct ChunkWriteScope: IDisposable
	{
		private readonly PngEncoder pngWriter;
		private readonly ChunkType chunkType;

		internal ChunkWriteScope(PngEncoder pngWriter, ChunkType chunkType)
		{
			this.pngWriter = pngWriter;
			this.chunkType = chunkType;
		}

		public void Dispose()
		{
			var ms = pngWriter.idatMS;
			var stream = pngWriter.GetStream();
			var fileWriter = pngWriter.chunkWriter;

			// GetBuffer can be longer than the stream, so only Length bytes are written. An empty
			// idatMS still yields a zero-length chunk.
			int length = (int)ms.Length;
			StreamHelper2.ToBigEndianBytes(stream, length); // The length of the chunk data
			StreamHelper2.ToBigEndianBytes(fileWriter, (int)chunkType); // The chunk type
			fileWriter.Write(ms.GetBuffer(), 0, length);
			fileWriter.WriteChunkTypeCrc(stream);

			// Emptying idatMS lets the next scope start fresh, and ResetCrc does the same for the
			// checksum.
			ms.SetLength(0);
			fileWriter.ResetCrc();
		}
	}
}
