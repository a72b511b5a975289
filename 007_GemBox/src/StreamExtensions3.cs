/*
 * Extension methods that read and write numbers, strings and byte blocks on any Stream.
 * Fixed-width integers are built from single byte reads in big- or little-endian order and are
 * written with one WriteByte call per byte. String helpers either map each byte to one char or use
 * UTF-8 without a byte-order mark. Block helpers loop over Read, or pick a per-byte or bulk path
 * by size, and a per-thread buffer pool backs the one-byte helpers.
 */
using System;
using System.Buffers;
using System.IO;
using System.Text;

internal static class StreamExtensions3
{
	#region Stream

	/// <summary>
	/// A ThreadStatic field starts out null on every thread, so GetBufferPool creates the pool on
	/// first use within each thread.
	/// </summary>
	[ThreadStatic]
	private static BufferPool<byte> s_buffer;

	private static readonly Encoding UTF8 = new UTF8Encoding(false);

	private static BufferPool<byte> GetBufferPool()
	{
		if (s_buffer == null)
			s_buffer = new BufferPool<byte>(1);
		return s_buffer;
	}

	public static int ReadByteFromBuffer(this Stream stream)
	{
		var pool = GetBufferPool();
		var buffer = pool.Rent(1);
		// Returns the byte as 0 to 255, or -1 when the stream has no more data.
		var result = stream.ReadFully(buffer) > 0 ? buffer[0] : -1;
		pool.Return(buffer);
		return result;
	}

	public static void WriteByteToBuffer(this Stream stream, byte value)
	{
		var pool = GetBufferPool();
		var buffer = pool.Rent(1);
		buffer[0] = value;
		StreamExtensions3.WriteBytes(stream, buffer);
		pool.Return(buffer);
	}

	internal static int ReadByteValue(this Stream stream) => stream.ReadByte();

	#region Int16

	public static ushort ReadUInt16BigEndian(this Stream stream)
	{
		// C# evaluates operands left to right, so the first byte read becomes the high byte: 0x12
		// then 0x34 gives 0x1234.
		return (ushort) (
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue()
		);
	}

	public static void WriteUInt16BigEndian(this Stream stream, ushort value)
	{
		stream.WriteByte((byte) (value >> 8));
		stream.WriteByte((byte) value);
	}

	public static ushort ReadUInt16LittleEndian(this Stream stream)
	{
		// The reads are also left to right, but here the first byte is the low one: 0x34 then 0x12
		// gives 0x1234.
		return (ushort) (
			stream.ReadByteValue() |
			stream.ReadByteValue() << 8
		);
	}

	public static void WriteUInt16LittleEndian(this Stream stream, ushort value)
	{
		stream.WriteByte((byte) value);
		stream.WriteByte((byte) (value >> 8));
	}

	#endregion

	#region Int32

	public static int ReadInt32BigEndian(this Stream stream)
	{
		// A first byte of 0x80 or more makes the result negative: FF FF FF FE reads as -2.
		return
			stream.ReadByteValue() << 24 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue();
	}

	public static void WriteInt32BigEndian(this Stream stream, int value)
	{
		// Casting to byte keeps only the low eight bits of each shifted value, so negative values
		// need no special handling.
		stream.WriteByte((byte) (value >> 24));
		stream.WriteByte((byte) (value >> 16));
		stream.WriteByte((byte) (value >> 8));
		stream.WriteByte((byte) value);
	}

	public static int ReadInt32LittleEndian(this Stream stream)
	{
		return
			stream.ReadByteValue() |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 24;
	}

	public static void WriteInt32LittleEndian(this Stream stream, int value)
	{
		stream.WriteByte((byte) value);
		stream.WriteByte((byte) (value >> 8));
		stream.WriteByte((byte) (value >> 16));
		stream.WriteByte((byte) (value >> 24));
	}

	public static uint ReadUInt32BigEndian(this Stream stream)
	{
		return (uint) (
			stream.ReadByteValue() << 24 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue()
		);
	}

	public static void WriteUInt32BigEndian(this Stream stream, uint value)
	{
		stream.WriteByte((byte) (value >> 24));
		stream.WriteByte((byte) (value >> 16));
		stream.WriteByte((byte) (value >> 8));
		stream.WriteByte((byte) value);
	}

	public static uint ReadUInt32LittleEndian(this Stream stream)
	{
		return (uint) (
			stream.ReadByteValue() |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 24
		);
	}

	public static void WriteUInt32LittleEndian(this Stream stream, uint value)
	{
		stream.WriteByte((byte) value);
		stream.WriteByte((byte) (value >> 8));
		stream.WriteByte((byte) (value >> 16));
		stream.WriteByte((byte) (value >> 24));
	}

	#endregion

	#region Int64

	public static long ReadInt64BigEndian(this Stream stream)
	{
		// The high word is an int widened to long and shifted by 32, which pushes any sign
		// extension out. The low word is cast to uint so it cannot spill into the high half: 00 00
		// 00 01 80 00 00 00 gives 0x0000000180000000, while an int low word of int.MinValue would
		// set every high bit.
		return (long) (
			stream.ReadByteValue() << 24 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue()
		) << 32 | (uint) (
			stream.ReadByteValue() << 24 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue()
		);
	}

	public static void WriteInt64BigEndian(this Stream stream, long value)
	{
		stream.WriteByte((byte) (value >> 56));
		stream.WriteByte((byte) (value >> 48));
		stream.WriteByte((byte) (value >> 40));
		stream.WriteByte((byte) (value >> 32));
		stream.WriteByte((byte) (value >> 24));
		stream.WriteByte((byte) (value >> 16));
		stream.WriteByte((byte) (value >> 8));
		stream.WriteByte((byte) value);
	}

	public static long ReadInt64LittleEndian(this Stream stream)
	{
		// Mirror of the big-endian read: the first four bytes form the low word, cast to uint to
		// stop sign extension, and the next four are shifted into the high word.
		return (uint) (
			stream.ReadByteValue() |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 24
		) | (long) (
			stream.ReadByteValue() |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 24
		) << 32;
	}

	public static void WriteInt64LittleEndian(this Stream stream, long value)
	{
		stream.WriteByte((byte) value);
		stream.WriteByte((byte) (value >> 8));
		stream.WriteByte((byte) (value >> 16));
		stream.WriteByte((byte) (value >> 24));
		stream.WriteByte((byte) (value >> 32));
		stream.WriteByte((byte) (value >> 40));
		stream.WriteByte((byte) (value >> 48));
		stream.WriteByte((byte) (value >> 56));
	}

	#endregion

	#region UInt64

	public static ulong ReadUInt64BigEndian(this Stream stream)
	{
		// In the default unchecked context the int high word sign-extends when converted to ulong,
		// but the shift by 32 discards those bits.
		return (ulong) (
			stream.ReadByteValue() << 24 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue()
		) << 32 | (uint) (
			stream.ReadByteValue() << 24 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue()
		);
	}

	public static void WriteUInt64BigEndian(this Stream stream, ulong value)
	{
		stream.WriteByte((byte) (value >> 56));
		stream.WriteByte((byte) (value >> 48));
		stream.WriteByte((byte) (value >> 40));
		stream.WriteByte((byte) (value >> 32));
		stream.WriteByte((byte) (value >> 24));
		stream.WriteByte((byte) (value >> 16));
		stream.WriteByte((byte) (value >> 8));
		stream.WriteByte((byte) value);
	}

	public static ulong ReadUInt64LittleEndian(this Stream stream)
	{
		return (uint) (
			stream.ReadByteValue() |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 24
		) | (ulong) (
			stream.ReadByteValue() |
			stream.ReadByteValue() << 8 |
			stream.ReadByteValue() << 16 |
			stream.ReadByteValue() << 24
		) << 32;
	}

	public static void WriteUInt64LittleEndian(this Stream stream, ulong value)
	{
		stream.WriteByte((byte) value);
		stream.WriteByte((byte) (value >> 8));
		stream.WriteByte((byte) (value >> 16));
		stream.WriteByte((byte) (value >> 24));
		stream.WriteByte((byte) (value >> 32));
		stream.WriteByte((byte) (value >> 40));
		stream.WriteByte((byte) (value >> 48));
		stream.WriteByte((byte) (value >> 56));
	}

	#endregion

	#region String

	public static bool MatchAsciiMarker(this Stream stream, string value, bool zeroTerminated)
	{
		// A non-seekable stream cannot be rewound, so on a mismatch the bytes already read stay
		// consumed.
		var origPosition = stream.CanSeek ? stream.Position : 0;
		var i = 0;

		while (i < value.Length)
		{
			var c = stream.ReadByteValue();

			if (c < 0)
			{
				if (stream.CanSeek)
					stream.Position = origPosition;
				return false;
			}

			// Each byte is compared with the char code directly, so only markers whose chars are 0
			// to 255 can match.
			if (c != value[i])
			{
				if (stream.CanSeek)
					stream.Position = origPosition;
				return false;
			}

			i++;
		}

		// With zeroTerminated set, a single 0 byte must follow and is consumed on success; an
		// empty value without a terminator matches without reading anything.
		if (
			zeroTerminated
			&& stream.ReadByteValue() != 0
		)
		{
			if (stream.CanSeek)
				stream.Position = origPosition;
			return false;
		}

		return true;
	}

	public static string ReadCString(this Stream stream)
	{
		var result = StringBuilderCache.Acquire(16);

		int value;
		// Stops at the first 0 byte or at end of stream; the 0 is consumed but not added, and each
		// byte becomes the char with the same code.
		while ((value = stream.ReadByte()) > 0)
			result.Append((char) value);

		return StringBuilderCache.ReleaseAndGetString(result);
	}

	public static string ReadFixedString(this Stream stream, int length)
	{
		var result = new char[length];

		for (var i = 0; i < length; i++)
			result[i] = (char) stream.ReadByte();

		return new string(result);
	}

	public static string ReadStringToEnd(this Stream stream)
	{
		var result = StringBuilderCache.Acquire(16);

		int value;
		// Unlike ReadCString, this keeps 0 bytes; only end of stream stops the loop.
		while ((value = stream.ReadByte()) >= 0)
			result.Append((char) value);

		return StringBuilderCache.ReleaseAndGetString(result);
	}

	public static void WriteAsciiString(this Stream stream, string value)
	{
		// Convert.ToByte throws OverflowException for chars above 255, so only chars 0 to 255 can
		// be written.
		StreamExtensions3.WriteBytes(stream, Array.ConvertAll(value.ToCharArray(), c => Convert.ToByte(c)));
	}

	public static string ReadBytesAsString(this Stream stream, int count)
	{
		var buffer = new byte[count];
		// If the stream ends early, the unread tail of the buffer stays zero and decodes as NUL
		// chars.
		stream.ReadFully(buffer);
		return UTF8.GetString(buffer);
	}

	public static string ReadRemainingString(this Stream stream)
	{
		if (stream is MemoryStream memoryStream)
			return UTF8.GetString(memoryStream.ToArray());

		// For a seekable stream the capacity is preset to its Length cast to int; otherwise the
		// memory stream grows as CopyTo writes.
		using (var tempStream = new MemoryStream(stream.CanSeek ? (int) stream.Length : 0))
		{
			stream.CopyTo(tempStream);

			var temp = StreamExtensions5.GetArraySegment(tempStream);
			// Only Count bytes are decoded, because the backing array can be longer than the data
			// written.
			return UTF8.GetString(temp.Array, 0, temp.Count);
		}
	}

	public static void WriteUtf8String(this Stream stream, string value)
	{
		StreamExtensions3.WriteBytes(stream, UTF8.GetBytes(value));
	}

	#endregion

	#region ByteArray

	public static int ReadFully(this Stream stream, byte[] buffer)
	{
		return ReadExactly(stream, buffer, 0, buffer.Length);
	}

	public static void WriteBytes(this Stream stream, byte[] buffer)
	{
		stream.Write(buffer, 0, buffer.Length);
	}

	public static int ReadExactly(this Stream stream, byte[] buffer, int index, int count)
	{
		// Loops because a single Read may return fewer bytes than asked for. Example: asking for
		// 10 and getting 6 then 4 returns 10; getting 6 then 0 returns 6 at end of stream.
		var origCount = count;
		int bytesRead;

		do
		{
			bytesRead = stream.Read(buffer, index, count);

			index += bytesRead;
			count -= bytesRead;
		}
		while (bytesRead > 0 && count > 0);

		return origCount - count;
	}

	public static int ReadIntoSpan(this Stream stream, Span<byte> buffer)
	{
		// Spans of up to 1024 bytes are read one byte at a time, returning the count so far when
		// the stream ends.
		if (buffer.Length <= 1024)
		{
			for (var i = 0; i < buffer.Length; i++)
			{
				var byteRead = stream.ReadByte();
				if (byteRead == -1)
					return i;

				buffer[i] = (byte) byteRead;
			}

			return buffer.Length;
		}

		var temp = ArrayPool<byte>.Shared.Rent(buffer.Length);

		try
		{
			// Rent may hand back a larger array, so only buffer.Length bytes are requested; this
			// path makes a single Read call and can return fewer bytes than the span holds.
			var bytesRead = stream.Read(temp, 0, buffer.Length);
			temp.AsSpan(0, bytesRead).CopyTo(buffer);
			return bytesRead;
		}
		finally
		{
			ArrayPool<byte>.Shared.Return(temp);
		}
	}

	public static void WriteSpan(this Stream stream, ReadOnlySpan<byte> buffer)
	{
		// Small spans are written byte by byte. Larger ones are pinned and wrapped in an
		// UnmanagedMemoryStream so CopyTo can move them without a managed copy, and the pin lasts
		// until the using block ends.
		if (buffer.Length <= 1024)
		{
			for (var i = 0; i < buffer.Length; i++)
				stream.WriteByte(buffer[i]);

			return;
		}

		unsafe
		{
			fixed (byte* ptr = &buffer.GetPinnableReference())
			using (var memoryStream = new UnmanagedMemoryStream(ptr, buffer.Length))
				memoryStream.CopyTo(stream);
		}
	}

	#endregion

	#endregion // Stream
}
