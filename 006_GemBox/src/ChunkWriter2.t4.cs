/*
 * Writes a RIFF/WebP-style container: a 12-byte file header, chunks made of an ID, a little-endian
 * size, a payload and a pad byte, and a fixed 10-byte stream-info chunk. It also owns a growable
 * byte buffer, and subclasses report how many of its bytes are valid through GetLength. Every
 * write helper reuses the four-byte scratch array.
 */
using System;
using System.IO;

internal abstract class ChunkWriter2
{
	/// <summary>
	/// EnsureCapacity replaces this array, so any reference taken earlier from GetBuffer becomes
	/// stale after growth.
	/// </summary>
	private byte[] buffer;

	public abstract void SetLength(int length);

	public abstract int GetLength();

	public abstract void Flush();

	private readonly byte[] scratch = new byte[4];
	protected ChunkWriter2(int capacity)
	{
		buffer = new byte[capacity];
	}

	private protected ChunkWriter2(byte[] initialBuffer)
	{
		buffer = initialBuffer;
	}

	public byte[] GetBuffer()
	{
		return buffer;
	}

	public void WriteTo(Stream stream)
	{
		// Only the first GetLength() bytes are written, not the whole capacity.
		StreamExtensions2.WriteSpan(stream, this.GetBuffer().AsSpan(0, this.GetLength()));
	}

	public void CopyContentTo(Span<byte> destination)
	{
		this.GetBuffer().AsSpan(0, this.GetLength()).CopyTo(destination);
	}

	protected void EnsureCapacity(int currentSize, int requiredSize)
	{
		// The new size is the larger of 1.5 × currentSize and requiredSize, then rounded up past
		// the next 1024 boundary. For example, 1000 and 1200 give 1500, then 2048, while 2048
		// grows to 3072, then 4096. Even 0 and 0 give 1024.
		int newSize = (3 * currentSize) >> 1;
		if (newSize < requiredSize)
		{
			newSize = requiredSize;
		}

		newSize = ((newSize >> 10) + 1) << 10;

		Array.Resize(ref buffer, newSize);
	}

	/// <summary>
	/// Emits the 12-byte prefix, with the signature at bytes 0–3 and 8–11, which HeaderParser
	/// checks when reading.
	/// </summary>
	protected void WriteChunkHeader(Stream stream, uint size)
	{
		StreamExtensions2.WriteSpan(stream, FormatNames.RiffSignature);

		//In case of "RIFF" (little endian)
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(this.scratch.AsSpan(0, 4), size);
		StreamExtensions2.WriteSpan(stream, this.scratch.AsSpan(0, 4));

		StreamExtensions2.WriteSpan(stream, FormatNames.WebpSignature);
	}

	protected uint GetChunkSize(byte[] data)
	{
		// Odd payloads count one pad byte: length 5 gives 8 + 5 + 1 = 14, and length 6 also gives
		// 14.
		uint length = (uint)data.Length;

		//8 (ID + chunk size)
		return 8 + length + (length & 1u);
	}

	protected uint GetChunkSizeOfSpan(Span<byte> data)
	{
		// The extra byte stands for the flags byte that WriteId3Chunk writes before the data.
		uint length = (uint)(data.Length + 1);

		//8 (ID + chunk size)
		return 8 + length + (length & 1u);
	}

	protected void WriteDataChunk(Stream stream, byte[] data, ChunkType chunkType)
	{
		uint length = (uint)data.Length;

		Span<byte> span = this.scratch.AsSpan(0, 4);
		// The ID goes out big-endian so that the ChunkType value's high byte comes first, unlike
		// the little-endian size that follows.
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(span, (uint)chunkType);

		StreamExtensions2.WriteSpan(stream, span);

		System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(span, length);
		StreamExtensions2.WriteSpan(stream, span);

		StreamExtensions2.WriteSpan(stream, data);

		//If chunk size is odd, write NULL byte.
		if ((length & 1u) == 1)
		{
			stream.WriteByte(0);
		}
	}

	protected void WriteId3Chunk(Stream stream, Span<byte> data, bool flag)
	{
		// The size covers the leading flags byte as well as the data.
		uint length = (uint)(data.Length + 1);

		Span<byte> span = this.scratch.AsSpan(0, 4);

		// The fixed chunk ID is written big-endian, just as in WriteDataChunk.
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(span, 1095520328);

		StreamExtensions2.WriteSpan(stream, span);

		System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(span, length);
		StreamExtensions2.WriteSpan(stream, span);

		byte flags = 0;

		if (flag)
		{
			flags |= 0x01;
		}

		stream.WriteByte(flags);

		StreamExtensions2.WriteSpan(stream, data);

		//If chunk size is odd, write NULL byte.
		if ((length & 1u) == 1)
		{
			stream.WriteByte(0);
		}

	}

	protected void WriteStreamInfoChunk(Stream stream, EncodingOptions options, XmpData xmpData, uint width, uint height, bool hasAlpha)
	{
		Span<byte> span;

		// Width and height are stored below in three bytes each, as the value minus one.
		if (width > 16_777_215 || height > 16_777_215)
		{
			ErrorReporter.Report(ResourceStrings.GetString(-1865282593) + 16_777_215);
		}

		// The product is computed in ulong so it cannot wrap before the comparison: 70000 × 70000
		// = 4.9e9 exceeds uint.MaxValue.
		if ((ulong)width * height > uint.MaxValue)
		{
			ErrorReporter.Report(ResourceStrings.GetString(-1865283043));
		}

		// Bit 0x08 is set when options is non-null, 0x04 when xmpData is non-null, and 0x10 when
		// hasAlpha is true.
		uint flags = 0;

		if (options != null)
		{
			flags |= 0x08;
		}

		if (xmpData != null)
		{
			flags |= 0x04;
		}

		if (hasAlpha)
		{
			flags |= 0x10;
		}

		span = this.scratch.AsSpan(0, 4);

		StreamExtensions2.WriteSpan(stream, FormatNames.ExtendedChunkSignature);

		// The payload size is 10: four flag bytes plus three bytes each for width and height.
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(span, 10);
		StreamExtensions2.WriteSpan(stream, span);

		System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(span, flags);
		StreamExtensions2.WriteSpan(stream, span);

		// Only the low three bytes are kept: width 1920 is stored as 1919, giving 7F 07 00.
		System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(span, width - 1);
		StreamExtensions2.WriteSpan(stream, span.Slice(0, 3));

		System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(span, height - 1);
		StreamExtensions2.WriteSpan(stream, span.Slice(0, 3));
	}
}
