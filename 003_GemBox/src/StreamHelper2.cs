/// <summary>
/// Extension methods on Stream for binary and text I/O. Single bytes go through a one-byte array
/// from a per-thread pool, and fixed-width integers are built from or split into single-byte calls
/// in big- or little-endian order. The string helpers treat each byte as one char, or decode and
/// encode UTF-8 with a shared encoding. ReadFully, ReadInto and WriteSpan move blocks, choosing a
/// byte-by-byte path or a bulk path by size.
/// </summary>
internal static class StreamHelper2 {
	public static int ReadOneByte(this System.IO.Stream stream) {
		ObjectPool2<byte> bufferPool = GetPool();
		byte[] buffer = bufferPool.Rent(1);
		int result;
		// ReadFully reports how many bytes arrived; zero means the stream ended, giving -1 like
		// Stream.ReadByte.
		if (ReadFully(stream, buffer) <= 0) {
			result = -1;
		} else {
			result = buffer[0];
		}
		// The buffer goes back to this thread's pool so the next call reuses it.
		bufferPool.Return(buffer);
		return result;
	}

	public static void WriteOneByte(this System.IO.Stream stream, byte value) {
		ObjectPool2<byte> bufferPool = GetPool();
		byte[] buffer = bufferPool.Rent(1);
		buffer[0] = value;
		WriteBytes(stream, buffer);
		bufferPool.Return(buffer);
	}

	internal static int ReadByteInt(this System.IO.Stream stream) {
		return stream.ReadByte();
	}

	public static ushort ReadUInt16BigEndian(this System.IO.Stream stream) {
		// C# evaluates operands left to right, so the first byte read is the high byte: 0x12 then
		// 0x34 gives 0x1234; a read wholly past the end gives 0xFFFF because each -1 sets every
		// bit.
		return (ushort)(ReadByteInt(stream) << 8 | ReadByteInt(stream));
	}

	public static void WriteUInt16BigEndian(this System.IO.Stream stream, ushort value) {
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static ushort ReadUInt16LittleEndian(this System.IO.Stream stream) {
		// Here the first byte is the low byte: 0x12 then 0x34 gives 0x3412.
		return (ushort)(ReadByteInt(stream) | ReadByteInt(stream) << 8);
	}

	public static void WriteUInt16LittleEndian(this System.IO.Stream stream, ushort value) {
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
	}

	public static int ReadInt32BigEndian(this System.IO.Stream stream) {
		// The combination is done in int, so a first byte of 0x80 or more gives a negative result.
		return ReadByteInt(stream) << 24 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 8 | ReadByteInt(stream);
	}

	public static void WriteInt32BigEndian(this System.IO.Stream stream, int value) {
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static int ReadInt32LittleEndian(this System.IO.Stream stream) {
		return ReadByteInt(stream) | ReadByteInt(stream) << 8 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 24;
	}

	public static void WriteInt32LittleEndian(this System.IO.Stream stream, int value) {
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
	}

	public static uint ReadUInt32BigEndian(this System.IO.Stream stream) {
		return (uint)(ReadByteInt(stream) << 24 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 8 | ReadByteInt(stream));
	}

	public static void WriteUInt32BigEndian(this System.IO.Stream stream, uint value) {
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static uint ReadUInt32LittleEndian(this System.IO.Stream stream) {
		return (uint)(ReadByteInt(stream) | ReadByteInt(stream) << 8 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 24);
	}

	public static void WriteUInt32LittleEndian(this System.IO.Stream stream, uint value) {
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
	}

	public static long ReadInt64BigEndian(this System.IO.Stream stream) {
		// Built from two 32-bit halves; the low half is cast to uint so a set top bit is not
		// sign-extended over the high half, e.g. 0x80000000 stays 0x0000000080000000 before the
		// OR.
		return (long)(ReadByteInt(stream) << 24 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 8 | ReadByteInt(stream)) << 32 | (uint)(ReadByteInt(stream) << 24 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 8 | ReadByteInt(stream));
	}

	public static void WriteInt64BigEndian(this System.IO.Stream stream, long value) {
		stream.WriteByte((byte)(value >> 56));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static long ReadInt64LittleEndian(this System.IO.Stream stream) {
		// Same two-half scheme with the low half read first; the uint cast again keeps the low
		// half from filling the upper 32 bits.
		return (uint)(ReadByteInt(stream) | ReadByteInt(stream) << 8 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 24) | (long)(ReadByteInt(stream) | ReadByteInt(stream) << 8 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 24) << 32;
	}

	public static void WriteInt64LittleEndian(this System.IO.Stream stream, long value) {
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 56));
	}

	public static ulong ReadUInt64BigEndian(this System.IO.Stream stream) {
		// Unsigned form of the big-endian 64-bit read; the high half is shifted into the top 32
		// bits and the uint low half fills the rest.
		return (ulong)(ReadByteInt(stream) << 24 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 8 | ReadByteInt(stream)) << 32 | (uint)(ReadByteInt(stream) << 24 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 8 | ReadByteInt(stream));
	}

	public static void WriteUInt64BigEndian(this System.IO.Stream stream, ulong value) {
		stream.WriteByte((byte)(value >> 56));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static ulong ReadUInt64LittleEndian(this System.IO.Stream stream) {
		return (uint)(ReadByteInt(stream) | ReadByteInt(stream) << 8 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 24) | (ulong)(ReadByteInt(stream) | ReadByteInt(stream) << 8 | ReadByteInt(stream) << 16 | ReadByteInt(stream) << 24) << 32;
	}

	public static void WriteUInt64LittleEndian(this System.IO.Stream stream, ulong value) {
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 56));
	}

	public static bool ExpectAscii(this System.IO.Stream stream, string expected, bool nullTerminated) {
		// The start is known only on seekable streams; on others, bytes read before a mismatch
		// stay consumed.
		long start = stream.CanSeek ? stream.Position : 0;
		int index = 0;
		int value;
		while (index < expected.Length && (value = stream.ReadByte()) >= 0) {
			if (value != expected[index]) {
				if (stream.CanSeek) {
					stream.Position = start;
				}
				return false;
			}
			index++;
		}
		// Fails when the stream ends early or, with nullTerminated, the next byte is not 0;
		// expecting "AB" against A, B, 0 returns true and consumes all three bytes.
		if (index < expected.Length || nullTerminated && stream.ReadByte() != 0) {
			if (stream.CanSeek) {
				stream.Position = start;
			}
			return false;
		}
		return true;
	}

	public static string ReadCString(this System.IO.Stream stream) {
		System.Text.StringBuilder builder = StringBuilderPool.Acquire(16);
		int value;
		// Stops at a zero byte or at the end; the zero is consumed but not appended, and each byte
		// becomes the char with the same code.
		while ((value = stream.ReadByte()) > 0) {
			builder.Append((char)value);
		}
		return StringBuilderPool.ToStringAndRelease(builder);
	}

	public static string ReadFixedAscii(this System.IO.Stream stream, int length) {
		char[] chars = new char[length];
		for (int i = 0; i < length; i++) {
			chars[i] = (char)stream.ReadByte();
		}
		return new string(chars);
	}

	public static string ReadAsciiToEnd(this System.IO.Stream stream) {
		System.Text.StringBuilder builder = StringBuilderPool.Acquire(16);
		int value;
		while ((value = stream.ReadByte()) >= 0) {
			builder.Append((char)value);
		}
		return StringBuilderPool.ToStringAndRelease(builder);
	}

	public static void WriteAscii(this System.IO.Stream stream, string text) {
		// Convert.ToByte throws OverflowException for any char above 255.
		WriteBytes(stream, System.Array.ConvertAll<char, byte>(text.ToCharArray(), new System.Converter<char, byte>(c => System.Convert.ToByte(c))));
	}

	public static string ReadFixedUtf8(this System.IO.Stream stream, int length) {
		byte[] bytes = new byte[length];
		// A short read leaves the rest of the array as zero bytes, which decode as NUL chars.
		ReadFully(stream, bytes);
		return utf8.GetString(bytes);
	}

	public static string ReadUtf8ToEnd(this System.IO.Stream stream) {
		System.IO.MemoryStream memory = stream as System.IO.MemoryStream;
		if (memory != null) {
			// ToArray returns the whole contents regardless of Position, so decoding starts at
			// Position and the stream is advanced past what was decoded.
			byte[] all = memory.ToArray();
			// Min handles a Position beyond the data: length 10 at Position 4 decodes bytes 4 to 9
			// and leaves Position at 10, while Position 12 decodes nothing.
			int start = (int)System.Math.Min(memory.Position, all.Length);
			memory.Position += all.Length - start;
			return utf8.GetString(all, start, all.Length - start);
		}
		// The length is only a starting capacity; non-seekable streams start at 0 and grow while
		// copying.
		using (System.IO.MemoryStream copy = new System.IO.MemoryStream(stream.CanSeek ? (int)stream.Length : 0)) {
			stream.CopyTo(copy);
			System.ArraySegment<byte> segment = SegmentHelper.GetBuffer(copy);
			// The pooled buffer can be larger than the data, so only Count bytes are decoded.
			return utf8.GetString(segment.Array, 0, segment.Count);
		}
	}

	public static void WriteUtf8(this System.IO.Stream stream, string text) {
		WriteBytes(stream, utf8.GetBytes(text));
	}

	public static int ReadFully(this System.IO.Stream stream, byte[] buffer) {
		return ReadFully(stream, buffer, 0, buffer.Length);
	}

	public static void WriteBytes(this System.IO.Stream stream, byte[] buffer) {
		stream.Write(buffer, 0, buffer.Length);
	}

	/// <summary>
	/// Keeps reading until count is met or Read returns 0, and returns the total read, fewer than
	/// asked only at the end; a count of 0 still makes one Read call.
	/// </summary>
	public static int ReadFully(this System.IO.Stream stream, byte[] buffer, int offset, int count) {
		int requested = count;
		int read;
		do {
			read = stream.Read(buffer, offset, count);
			offset += read;
			count -= read;
		} while (read > 0 && count > 0);
		return requested - count;
	}

	public static int ReadInto(this System.IO.Stream stream, System.Span<byte> buffer) {
		byte[] rented;
		// Up to 1024 bytes are read one ReadByte at a time, returning early at the end; larger
		// spans use one rented array and a single Read, which may return fewer bytes than asked.
		if (buffer.Length <= 1024) {
			for (int i = 0; i < buffer.Length; i++) {
				int value = stream.ReadByte();
				if (value == -1) {
					return i;
				}
				buffer[i] = (byte)value;
			}
			return buffer.Length;
		}
		rented = System.Buffers.ArrayPool<byte>.Shared.Rent(buffer.Length);
		try {
			int read = stream.Read(rented, 0, buffer.Length);
			new System.ReadOnlySpan<byte>(rented, 0, read).CopyTo(buffer);
			return read;
		} finally {
			// The rented array can be longer than requested, but only the first read bytes are
			// copied out before it is returned.
			System.Buffers.ArrayPool<byte>.Shared.Return(rented, false);
		}
	}

	public static unsafe void WriteSpan(this System.IO.Stream stream, System.ReadOnlySpan<byte> data) {
		// Up to 1024 bytes go out one WriteByte at a time; larger spans are pinned and streamed
		// through an UnmanagedMemoryStream, so no managed copy is made.
		if (data.Length <= 1024) {
			for (int i = 0; i < data.Length; i++) {
				stream.WriteByte(data[i]);
			}
			return;
		}
		fixed (byte* pointer = &data.GetPinnableReference()) {
			using (System.IO.UnmanagedMemoryStream source = new System.IO.UnmanagedMemoryStream(pointer, (long)data.Length)) {
				source.CopyTo(stream);
			}
		}
	}

	/// <summary>
	/// The field is ThreadStatic, so an initializer would run only for the first thread; each
	/// thread creates its own pool lazily here instead.
	/// </summary>
	private static ObjectPool2<byte> GetPool() {
		if (pool == null) {
			pool = new ObjectPool2<byte>(1);
		}
		return pool;
	}

	[System.ThreadStatic]
	private static ObjectPool2<byte> pool;
	/// <summary>
	/// Shared UTF-8 encoding built with no byte-order-mark preamble.
	/// </summary>
	private static readonly System.Text.Encoding utf8 = new System.Text.UTF8Encoding(false);
}
