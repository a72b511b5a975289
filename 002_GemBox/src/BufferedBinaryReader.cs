/*
 * Reads big-endian values from a seekable stream through a growing in-memory buffer, loading data
 * only when asked. The fast paths read straight from buffer when enough bytes are loaded.
 * Otherwise ReadByte2 or Write calls FillBuffer, which grows the buffer through Grow and appends
 * what the stream still holds. position may be moved past loaded data, and that is only checked
 * once the stream is exhausted. After a read returns no data, the stream is disposed and all later
 * reads use the buffer alone. The value-writing methods all throw.
 */
using System;
using System.IO;

internal sealed class BufferedBinaryReader : IByteStream, IValueReader, IBinaryWriter
{
	/// <summary>
	/// The stream that is being wrapped.
	/// </summary>
	private Stream stream;

	/// <summary>
	/// The maximum limit for memory allocation.
	/// </summary>
	private int maxSize;

	/// <summary>
	/// The number of bytes by which the buffer grows.
	/// </summary>
	private int growStep;

	/// The byte array that is used as a buffer.
	private byte[] buffer;

	/// The length of valid data in the buffer.
	private int length;

	/// Marking current position.
	private int position;

	/// <summary>
	/// Set once a read returns no data; the buffer then holds the whole stream and FillBuffer must
	/// not run again.
	/// </summary>
	private bool endOfStream;

	public BufferedBinaryReader(Stream stream, int initialSize, int growStep, int maxSize)
	{
		if (initialSize < 0 || growStep <= 0 || maxSize <= 0 || stream == null)
		{
			throw new ArgumentException();
		}

		this.stream = stream;
		// The extra byte lets FillBuffer's one-byte end probe fit without growing: with a
		// 262144-byte stream the buffer is 262145, the first fill loads everything, and the probe
		// reads 0 bytes into the spare slot.
		if (initialSize < int.MaxValue)
			initialSize++;

		buffer = new byte[initialSize];
		this.growStep = growStep;

		// The same extra byte on the cap lets a stream of exactly the requested maximum still be
		// probed for its end before Grow refuses.
		if (maxSize < int.MaxValue)
			maxSize++;

		this.maxSize = maxSize;
		position = 0;
		length = 0;
		endOfStream = false;
	}

	/// <summary>
	/// Defaults are a 256 KiB initial buffer, a 256 KiB growth step and a cap of int.MaxValue.
	/// </summary>
	public BufferedBinaryReader(Stream stream) : this(stream, 262144, 262144, 2147483647)
	{
	}

	public int GetPosition() => position;

	public int ReadInt32() => 0;

	private void Grow()
	{
		var step = growStep;
		// Clamp the step so the buffer never passes maxSize: with a buffer of 10, a step of 8 and
		// maxSize 15, the step becomes 5 and the buffer becomes 15.
		if (buffer.Length + step > maxSize)
		{
			step = maxSize - buffer.Length;
		}

		// A step of zero or less means the buffer already equals maxSize and cannot take more
		// data.
		if (step <= 0)
		{
			throw new IOException(ResourceStrings.ResolveString(1898339872) + maxSize.ToString() + ResourceStrings.ResolveString(1898437031));
		}

		byte[] newBuffer;
		try
		{
			// This allocation adds the clamped step.
			newBuffer = new byte[buffer.Length + step];
		}
		catch (OutOfMemoryException)
		{
			throw new IOException(ResourceStrings.ResolveString(1898339907));
		}

		// Only the first length bytes are valid data, so only they are copied.
		Array.Copy(buffer, newBuffer, length);
		buffer = newBuffer;
	}

	private void FillBuffer()
	{
		if (endOfStream)
		{
			throw new ArgumentException(ResourceStrings.ResolveString(1898339995));
		}

		// Asks for everything left in the stream, so the stream must support Length and Position;
		// at the end this is 0 and becomes a one-byte probe.
		var remaining = (int)(stream.Length - stream.Position);
		if (remaining == 0)
		{
			remaining = 1;
		}

		// Grow repeatedly until the requested bytes fit, or until Grow throws at maxSize.
		while (length + remaining > buffer.Length)
		{
			Grow();
		}

		int read;
		// Read may return fewer bytes than asked, so loop until all arrive or a read returns 0.
		do
		{
			read = stream.Read(buffer, length, remaining);

			if (read > 0)
			{
				length += read;
				remaining -= read;
			}
		}
		while (remaining > 0 && read > 0);

		// A complete read leaves endOfStream false and the next call probes again; only a zero
		// read ends the stream and releases it.
		if (read <= 0)
		{
			endOfStream = true;
			stream.Dispose();
			stream = null;
		}
	}

	public void Rewind()
	{
		// Drops the buffer, and disposes the stream unless FillBuffer already did so and set it to
		// null.
		buffer = null;
		if (!endOfStream)
		{
			stream.Dispose();
			stream = null;
		}
	}

	public void SetPosition(int value)
	{
		// Until end of stream is known, a position past length is accepted, and the overrun is
		// reported later by ReadByte2 or Write.
		if (endOfStream && value > length)
		{
			throw new EndOfStreamException();
		}

		position = value;
	}

	public int GetLength()
	{
		// Loads the whole stream, so the result is the full data size and not just what is
		// buffered so far.
		while (!endOfStream)
		{
			FillBuffer();
		}

		return length;
	}

	public byte ReadByte() => ReadByte2();

	public byte ReadByte2()
	{
		if (position < length)
		{
			return buffer[position++];
		}

		// Keep loading until the wanted byte is buffered or the stream ends.
		while (!endOfStream && position >= length)
		{
			FillBuffer();
		}

		// Exactly at the end: the stream has no more bytes.
		if (position == length)
		{
			throw new EndOfStreamException();
		}

		// Past the end, reached through SetPosition or Skip before the data turned out to be
		// shorter.
		if (position > length)
		{
			throw new IOException(ResourceStrings.ResolveString(1898340029));
		}

		return buffer[position++];
	}

	/// <summary>
	/// Copies count bytes from the buffer at position into destination at offset and advances
	/// position, loading more data first when needed; throws EndOfStreamException if the stream
	/// ends short.
	/// </summary>
	public void Write(byte[] destination, int offset, int count)
	{
		if (position + count <= length)
		{
			Array.Copy(buffer, position, destination, offset, count);
			position += count;
			return;
		}

		while (!endOfStream && position + count > length)
		{
			FillBuffer();
		}

		if (position + count > length)
		{
			throw new EndOfStreamException();
		}

		Array.Copy(buffer, position, destination, offset, count);
		position += count;
		return;
	}

	public byte ReadFlagByte()
	{
		if (position < length)
		{
			return buffer[position++];
		}
		return ReadByte2();
	}

	public short ReadInt16()
	{
		// position + 1 < length means both bytes are loaded; the first byte becomes the high byte,
		// so 0xFF, 0xFE gives 0xFFFE, which is -2 as a short.
		if (position + 1 < length)
		{
			return (short)(buffer[position++] << 8 | (0xFF & buffer[position++]));
		}

		return (short)(ReadByte2() << 8 | ReadByte2());
	}

	/// <summary>
	/// Unsigned big-endian 16-bit value from 0 to 65535: 0xFF, 0xFE gives 65534, unlike ReadInt16.
	/// </summary>
	public int ReadCount()
	{
		if (position + 1 < length)
		{
			return ((0xFF & buffer[position++]) << 8) + (0xFF & buffer[position++]);
		}

		return (ReadByte2() << 8) + ReadByte2();
	}

	public int ReadInt32BigEndian()
	{
		if (position + 3 < length)
		{
			// The top byte shifted by 24 sets the sign, so 0xFF, 0xFF, 0xFF, 0xFE gives -2.
			return (buffer[position++] << 24) | ((0xFF & buffer[position++]) << 16) | ((0xFF & buffer[position++]) << 8) | (0xFF & buffer[position++]);
		}

		return (ReadByte2() << 24) + (ReadByte2() << 16) + (ReadByte2() << 8) + ReadByte2();
	}

	public long ReadInt64()
	{
		if (position + 3 < length)
		{
			return -1L & ((buffer[position++] << 24) | ((0xFF & buffer[position++]) << 16) | ((0xFF & buffer[position++]) << 8) | (0xFF & buffer[position++]));
		}

		return -1L & ((ReadByte2() << 24) + (ReadByte2() << 16) + (ReadByte2() << 8) + ReadByte2());
	}

	public long ReadTimestamp()
	{
		if (position + 7 < length)
		{
			// Each byte is widened to long before shifting, so shifts of 32 and more keep their
			// bits.
			return ((long)buffer[position++] << 56) | ((long)buffer[position++] << 48) | ((long)buffer[position++] << 40) | ((long)buffer[position++] << 32)
				 | ((long)buffer[position++] << 24) | ((long)buffer[position++] << 16) | (((long)buffer[position++]) << 8) | buffer[position++];
		}

		return ((long)ReadByte2() << 56) | ((long)ReadByte2() << 48)
			 | ((long)ReadByte2() << 40) | ((long)ReadByte2() << 32)
			 | ((long)ReadByte2() << 24) | ((long)ReadByte2() << 16)
			 | ((long)ReadByte2() <<  8) | ReadByte2();
	}

	public float ReadSingle()
	{
		int bits;
		if (position + 3 < length)
		{
			bits = (buffer[position++] << 24) | ((0xFF & buffer[position++]) << 16) | ((0xFF & buffer[position++]) << 8) | (0xFF & buffer[position++]);
		}
		else
		{
			bits = (ReadByte2() << 24) + (ReadByte2() << 16) + (ReadByte2() << 8) + ReadByte2();
		}
		// GetBytes and ToSingle use the same machine byte order, so this reinterprets the
		// big-endian bits as an IEEE single: 0x3F800000 gives 1.0f.
		var bytes = BitConverter.GetBytes(bits);
		return BitConverter.ToSingle(bytes, 0);
	}

	public double ReadDouble()
	{
		long bits;
		if (position + 7 < length)
		{
			bits = ((long)buffer[position++] << 56) | ((long)buffer[position++] << 48) | ((long)buffer[position++] << 40) | ((long)buffer[position++] << 32)
			  | ((long)buffer[position++] << 24) | ((long)buffer[position++] << 16) | (((long)buffer[position++]) << 8) | buffer[position++];
		}
		else
		{
			bits = ((long)ReadByte2() << 56) | ((long)ReadByte2() << 48)
			  | ((long)ReadByte2() << 40) | ((long)ReadByte2() << 32)
			  | ((long)ReadByte2() << 24) | ((long)ReadByte2() << 16)
			  | ((long)ReadByte2() << 8) | ReadByte2();
		}
		// The same bit reinterpretation for eight bytes: 0x3FF0000000000000 gives 1.0.
		var bytes = BitConverter.GetBytes(bits);
		return BitConverter.ToDouble(bytes, 0);
	}

	public int Skip(int count)
	{
		// Throw EOF when accessing byte that doesn't exist.
		if (endOfStream && position + count > length)
		{
			throw new EndOfStreamException();
		}

		// Returns count unchanged; no data is loaded here.
		position += count;
		return count;
	}

	// Write

	public void Flush()
	{
	}

	/// <summary>
	/// Writing is unsupported, and each value-writing method throws an IOException.
	/// </summary>
	public void WriteByte(byte value) => throw new IOException(ResourceStrings.ResolveString(1898340007));

	public void WriteInt32(int value) => throw new IOException(ResourceStrings.ResolveString(1898340007));
	public void WriteInt16(int value) => throw new IOException(ResourceStrings.ResolveString(1898340007));
	public void WriteUInt32(int value) => throw new IOException(ResourceStrings.ResolveString(1898340007));
	public void WriteInt64(long value) => throw new IOException(ResourceStrings.ResolveString(1898340007));

	public void WriteSingle(float value) => throw new IOException(ResourceStrings.ResolveString(1898340007));
	public void WriteDouble(double value) => throw new IOException(ResourceStrings.ResolveString(1898340007));
}
