/*
 * Extension methods on Stream that read and write fixed-width integers in big- and little-endian
 * order, single-byte strings, UTF-8 text and raw byte blocks. The integer readers build values
 * from consecutive ReadByte calls. They rely on C# evaluating operands left to right, so the first
 * byte read lands where its byte order puts it. The writers emit bytes with shifts and byte casts
 * that keep only the low eight bits. Buffer-based reads go through ReadFullyRange, which repeats
 * Read until the request is met or the stream ends.
 */
using System;
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

internal static class BinaryIO
{
	/// <summary>
	/// Per-thread slot. A [ThreadStatic] field initializer would run on only one thread, so
	/// GetByteBufferFactory creates the value lazily on first use in each thread.
	/// </summary>
	[ThreadStatic]
	private static dsi<byte> byteBufferFactory;

	/// <summary>
	/// Built with the byte-order-mark flag off, so its preamble is empty.
	/// </summary>
	private static readonly Encoding Utf8 = new UTF8Encoding(false);

	private static dsi<byte> GetByteBufferFactory() => byteBufferFactory ?? (byteBufferFactory = new dsi<byte>(1));

	// 1 :: u8
	public static int ReadOneByte(this Stream stream)
	{
		// The one-byte buffer comes from aowk(1) on this thread's dsi<byte> and is passed to aowl
		// once the byte has been copied out.
		var arrayFactory = BinaryIO.GetByteBufferFactory();
		var buffer = arrayFactory.aowk(1);

		// ReadFully reports how many bytes arrived; zero means end of stream, which maps to -1 as
		// Stream.ReadByte does.
		var result = stream.ReadFully(buffer) > 0 ? buffer[0] : -1;
		arrayFactory.aowl(buffer);

		return result;
	}

	public static void WriteOneByte(this Stream stream, byte value)
	{
		var arrayFactory = BinaryIO.GetByteBufferFactory();
		var array = arrayFactory.aowk(1);
		array[0] = value;
		stream.WriteBytes(array);
		arrayFactory.aowl(array);
	}

	// 2 :: u16
	internal static int ReadByteInt(this Stream stream) => stream.ReadByte();
	/// <summary>
	/// Example: bytes 0x12 then 0x34 give 0x12 &lt;&lt; 8 | 0x34 = 0x1234; the little-endian reader
	/// gives 0x3412 from the same bytes.
	/// </summary>
	public static ushort ReadUInt16BigEndian(this Stream stream) => (ushort)(stream.ReadByteInt() << 8 | stream.ReadByteInt());
	public static void WriteUInt16BigEndian(this Stream stream, ushort value)
	{
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	// 2 :: u16 :: LE
	public static ushort ReadUInt16LittleEndian(this Stream stream) => (ushort)(stream.ReadByteInt() | stream.ReadByteInt() << 8);

	/// <summary>
	/// Low byte first: 0x1234 is written as 0x34 then 0x12.
	/// </summary>
	public static void WriteUInt16LittleEndian(this Stream stream, ushort value)
	{
		stream.WriteByte((byte)(value));
		stream.WriteByte((byte)(value >> 8));
	}

	// 4 :: i32
	public static int ReadInt32BigEndian(this Stream stream) => stream.ReadByteInt() << 24 | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 8) | stream.ReadByteInt();
	/// <summary>
	/// Shifting a negative int copies the sign bit, but each byte cast drops those upper bits, so
	/// -2 is written as FF FF FF FE.
	/// </summary>
	public static void WriteInt32BigEndian(this Stream stream, int value)
	{
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	// 4 :: i32 :: LE
	public static int ReadInt32LittleEndian(this Stream stream) => stream.ReadByteInt() | (stream.ReadByteInt() << 8) | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 24);
	public static void WriteInt32LittleEndian(this Stream stream, int value)
	{
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
	}

	// 4 :: u32
	public static uint ReadUInt32BigEndian(this Stream stream) => unchecked((uint)(stream.ReadByteInt() << 24 | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 8) | stream.ReadByteInt()));
	public static void WriteUInt32BigEndian(this Stream stream, uint value)
	{
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	// 4 :: u32 :: LE
	public static uint ReadUInt32LittleEndian(this Stream stream) => unchecked((uint)(stream.ReadByteInt() | (stream.ReadByteInt() << 8) | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 24)));
	public static void WriteUInt32LittleEndian(this Stream stream, uint value)
	{
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
	}

	// 8 :: i64
	public static long ReadInt64BigEndian(this Stream stream) => unchecked(
	(long)
		(uint)(stream.ReadByteInt() << 24 | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 8) | stream.ReadByteInt())
		<< 32 |
	((uint)(stream.ReadByteInt() << 24 | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 8) | stream.ReadByteInt())));
	/// <summary>
	/// ReadInt64BigEndian above casts each four-byte group to uint before widening. A low group of
	/// 80 00 00 00 read as int is negative and would sign-extend to 0xFFFFFFFF80000000, overwriting
	/// the high half in the OR; as uint it widens to 0x0000000080000000.
	/// </summary>
	public static void WriteInt64BigEndian(this Stream stream, long value)
	{
		stream.WriteByte((byte)(value >> 56));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	// 8 :: i64 :: LE
	public static long ReadInt64LittleEndian(this Stream stream) => unchecked(
	((uint)(stream.ReadByteInt() | (stream.ReadByteInt() << 8) | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 24)))
	|
	(long)
		(uint)(stream.ReadByteInt() | (stream.ReadByteInt() << 8) | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 24))
		<< 32);
	public static void WriteInt64LittleEndian(this Stream stream, long value)
	{
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));

		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 56));
	}

	// 8 :: u64
	public static ulong ReadUInt64BigEndian(this Stream stream) => unchecked(
	(ulong)
		((uint)(stream.ReadByteInt() << 24 | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 8) | stream.ReadByteInt()))
		<< 32 |
	(ulong)(uint)(stream.ReadByteInt() << 24 | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 8) | stream.ReadByteInt()));
	public static void WriteUInt64BigEndian(this Stream stream, ulong value)
	{
		stream.WriteByte((byte)(value >> 56));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	// 8 :: u64 :: LE
	public static ulong ReadUInt64LittleEndian(this Stream stream) => unchecked(
	((ulong)(uint)(stream.ReadByteInt() | (stream.ReadByteInt() << 8) | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 24)))
	|
	((ulong)(stream.ReadByteInt() | (stream.ReadByteInt() << 8) | (stream.ReadByteInt() << 16) | (stream.ReadByteInt() << 24)) << 32));
	/// <summary>
	/// ReadUInt64LittleEndian above converts the high group from int straight to ulong. Any
	/// sign-extended bits are pushed out by the shift by 32, and unchecked keeps the
	/// negative-to-ulong conversion from throwing.
	/// </summary>
	public static void WriteUInt64LittleEndian(this Stream stream, ulong value)
	{
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));

		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 56));
	}

	// Multi byte
	public static bool ExpectString(this Stream stream, string value, bool withZeroByte)
	{
		// The start position is saved only when the stream is seekable; on a non-seekable stream a
		// failed match leaves the compared bytes consumed.
		long readStart = stream.CanSeek ? stream.Position : 0;

		int index = 0;
		int r;
		while (index < value.Length && (r = stream.ReadByte()) >= 0)
		{
			// Each byte is compared with a character code, so value is matched as single-byte
			// text; for example, "PK" matches the bytes 0x50 0x4B.
			if (r != value[index])
			{
				if (stream.CanSeek)
					stream.Position = readStart;
				return false;
			}
			index++;
		}

		// An index short of value.Length means the stream ended mid-match. With withZeroByte a 0
		// byte must follow, so "ABC" needs the four bytes A B C 0.
		if (index < value.Length || (withZeroByte && stream.ReadByte() != 0))
		{
			if (stream.CanSeek)
				stream.Position = readStart;
			return false;
		}

		return true;
	}

	public static string ReadNullTerminatedString(this Stream stream)
	{
		var sb = StringBuilderPool.awai(16);
		int r;
		// Stops at a 0 byte or at end of stream (-1); the terminating 0 is consumed but not
		// appended. Each byte becomes the char with the same code.
		while ((r = stream.ReadByte()) > 0)
			sb.Append((char)r);
		return StringBuilderPool.awak(sb);
	}

	/// <summary>
	/// Reads number of characters from stream.
	/// </summary>
	/// <param name="stream">Source stream.</param>
	/// <param name="count">Number of characters to read.</param>
	/// <returns>The string which was read.</returns>
	/// <remarks>No bounds checking is performed. </remarks>
	public static string ReadFixedString(this Stream stream, int count)
	{
		var buffer = new char[count];
		// A -1 from ReadByte at end of stream becomes U+FFFF at that position.
		for (int i = 0; i < count; i++)
			buffer[i] = (char)stream.ReadByte();
		return new string(buffer);
	}

	public static string ReadStringToEnd(this Stream stream)
	{
		var sb = StringBuilderPool.awai(16);
		int r;
		// Unlike ReadNullTerminatedString, zero bytes are kept; only end of stream stops the loop.
		while ((r = stream.ReadByte()) >= 0)
			sb.Append((char)r);
		return StringBuilderPool.awak(sb);
	}

	public static void WriteAsciiString(this Stream stream, string value)
	{
		// Convert.ToByte(char) throws OverflowException for characters above U+00FF, so only codes
		// 0–255 can be written, one byte each.
		WriteBytes(stream,
			Array.ConvertAll(value.ToCharArray(), static c => Convert.ToByte(c))
		);
	}

	public static string ReadUtf8String(this Stream stream, int count)
	{
		var buffer = new byte[count];
		// After a short read the rest of the zero-initialized buffer decodes as U+0000 characters.
		ReadFully(stream, buffer);
		return BinaryIO.Utf8.GetString(buffer);
	}

	public static string ReadUtf8StringToEnd(this Stream stream)
	{
		// MemoryStream.ToArray returns the whole contents regardless of Position and leaves
		// Position unchanged, so this path decodes from the stream's start.
		if (stream is MemoryStream memoryStream)
			return BinaryIO.Utf8.GetString(memoryStream.ToArray());

		using (var copy = new MemoryStream(stream.CanSeek ? (int)stream.Length : 0))
		{
			stream.CopyTo(copy);
			// Only the first segment.Count bytes of the segment's array are decoded, from index 0.
			ArraySegment<byte> segment = StreamBuffers.auel(copy);
			return BinaryIO.Utf8.GetString(segment.Array, 0, segment.Count);
		}
	}

	public static void WriteUtf8String(this Stream stream, string value)
	{
		WriteBytes(stream, BinaryIO.Utf8.GetBytes(value));
	}

	public static int ReadFully(this Stream stream, byte[] buffer) => BinaryIO.ReadFullyRange(stream, buffer, 0, buffer.Length);

	public static void WriteBytes(this Stream stream, byte[] buffer) => stream.Write(buffer, 0, buffer.Length);

	/// <summary>
	/// Reads specified amount of bytes from a stream.
	/// </summary>
	/// <returns>Returns the number of bytes read.</returns>
	public static int ReadFullyRange(this Stream self, byte[] buffer, int offset, int count)
	{
		int total = count;
		int read;
		do
		{
			// Stream.Read may return fewer bytes than asked, so the loop keeps reading at the
			// advanced offset. Example: count 10 with reads of 6 then 4 returns 10, while 6 then 0
			// returns 6. With count 0, one zero-byte Read runs and 0 is returned.
			read = self.Read(buffer, offset, count);
			offset += read;
			count -= read;
		} while (read > 0 && count > 0);
		return total - count;
	}

	public static int ReadIntoSpan(this Stream stream, Span<byte> destination)
	{
		if (destination.Length <= 1024)
		{
			for (int index = 0; index < destination.Length; index++)
			{
				int value = stream.ReadByte();
				if (value == -1)
					return index;

				destination[index] = (byte)value;
			}

			return destination.Length;
		}
		else
		{
			// Rent may return a larger array, so Read is capped at destination.Length and only the
			// bytes read are copied. A single Read can return fewer than requested.
			byte[] rented = ArrayPool<byte>.Shared.Rent(destination.Length);
			try
			{
				int read = stream.Read(
					rented,
					0,
					destination.Length
				);
				new ReadOnlySpan<byte>(rented, 0, read).CopyTo(destination);
				return read;
			}
			finally
			{
				// The return is in finally so the array goes back to the pool even when Read
				// throws.
				ArrayPool<byte>.Shared.Return(rented);
			}
		}
	}

	public static unsafe void WriteSpan(this Stream stream, ReadOnlySpan<byte> source)
	{
		// An empty span takes this branch and writes nothing, so the pinning below never gets a
		// zero-length source.
		if (source.Length <= 1024)
		{
			for (int index = 0; index < source.Length; index++)
			{
				stream.WriteByte(source[index]);
			}
		}
		else
		{
			// Pinning lets UnmanagedMemoryStream read the span's memory directly. The pointer is
			// valid only inside the fixed block, so CopyTo must finish here.
			fixed (byte* pointer = &source.GetPinnableReference())
			using (var unmanaged = new UnmanagedMemoryStream(pointer, source.Length))
			{
				unmanaged.CopyTo(stream);
			}
		}
	}
}
