/*
 * Reads a seekable Stream into one in-memory array that only grows and is never trimmed, so the
 * read position can move back to any byte already read. Every reader takes bytes straight from the
 * array while enough are buffered and otherwise goes through ReadByte, which calls FillBuffer.
 * FillBuffer asks for everything left in the stream, enlarging the array with GrowBuffer up to
 * maxSize, and once a Read returns nothing it sets endOfStream and disposes the stream. Multi-byte
 * values are decoded big-endian; every write method throws.
 */
using System;
using System.IO;

internal sealed class BufferedBinaryReader : IByteStream, IReadable, IPrimitiveWriter {
	public BufferedBinaryReader(Stream stream, int initialSize, int growSize, int maxSize)
	{
		// An initialSize of 0 is accepted and yields a one-byte array after the increment below.
		if (initialSize < 0 || growSize <= 0 || maxSize <= 0 || stream == null)
		{
			throw new ArgumentException();
		}
		this.stream = stream;
		// Each size grows by one unless already int.MaxValue, where adding one would overflow to a
		// negative value.
		if (initialSize < 2147483647)
		{
			initialSize++;
		}
		this.buffer = new byte[initialSize];
		this.growSize = growSize;
		if (maxSize < 2147483647)
		{
			maxSize++;
		}
		this.maxSize = maxSize;
		this.position = 0;
		this.length = 0;
		this.endOfStream = false;
	}

	/// <summary>
	/// 262144 bytes is 256 KiB, used both as the starting size and as each growth step.
	/// </summary>
	public BufferedBinaryReader(Stream stream) : this(stream, 262144, 262144, int.MaxValue)
	{
	}

	public int GetCount()
	{
		return this.position;
	}

	public int GetPosition()
	{
		return 0;
	}

	private void GrowBuffer()
	{
		int increment = this.growSize;
		// The step is clamped so the array never exceeds maxSize; e.g. a 262145-byte array, step
		// 262144 and maxSize 300001 gives a step of 37856.
		if (this.buffer.Length + increment > this.maxSize)
		{
			increment = this.maxSize - this.buffer.Length;
		}
		// A zero step means the array already equals maxSize, so no further data can be buffered.
		if (increment <= 0)
		{
			throw new IOException("Buffering Limit " + this.maxSize.ToString() + " Reached");
		}
		byte[] grown;
		try
		{
			grown = new byte[this.buffer.Length + increment];
		}
		catch (OutOfMemoryException)
		{
			throw new IOException("OutOfMemory Adding More Buffer Space");
		}
		// Only the first length bytes hold data, so only those are copied.
		Array.Copy(this.buffer, 0, grown, 0, this.length);
		this.buffer = grown;
	}

	private void FillBuffer()
	{
		if (this.endOfStream)
		{
			throw new ArgumentException("Attempting to read beyond end of the ring buffer.");
		}
		// Stream.Length and Position are read here, so the stream must support seeking.
		int remaining = (int)(this.stream.Length - this.stream.Position);
		if (remaining == 0)
		{
			// With nothing left, one byte is still requested so that Read returns 0 and the end is
			// recorded below.
			remaining = 1;
		}
		while (this.length + remaining > this.buffer.Length)
		{
			this.GrowBuffer();
		}
		int read;
		do
		{
			read = this.stream.Read(this.buffer, this.length, remaining);
			if (read > 0)
			{
				this.length += read;
				remaining -= read;
			}
		}
		while (remaining > 0 && read > 0);
		if (read <= 0)
		{
			this.endOfStream = true;
			this.stream.Dispose();
			this.stream = null;
		}
	}

	public void Reset()
	{
		this.buffer = null;
		// After the end is reached the stream was already disposed and set to null.
		if (!this.endOfStream)
		{
			this.stream.Dispose();
			this.stream = null;
		}
	}

	public void SetPosition(int newPosition)
	{
		// The target is checked against length only once the end is known; before that any
		// position is accepted and later reads fill up to it.
		if (this.endOfStream && newPosition > this.length)
		{
			throw new EndOfStreamException();
		}
		this.position = newPosition;
	}

	public int GetPosition2()
	{
		// Reads the whole remaining stream, so the returned length is the total stream size.
		while (!this.endOfStream)
		{
			this.FillBuffer();
		}
		return this.length;
	}

	public byte ReadByte2()
	{
		return this.ReadByte();
	}

	public byte ReadByte()
	{
		while (this.position >= this.length && !this.endOfStream)
		{
			this.FillBuffer();
		}
		// Position equal to length after filling means the data is exhausted.
		if (this.position == this.length)
		{
			throw new EndOfStreamException();
		}
		// Position past length happens when SetPosition or SkipBytes moved it beyond the end
		// before the end was known.
		if (this.position > this.length)
		{
			throw new IOException("BIStream Has Read Beyond End");
		}
		byte[] data = this.buffer;
		int index = this.position;
		this.position = index + 1;
		return data[index];
	}

	/// <summary>
	/// Copies count bytes from the current position into target at offset and advances past them;
	/// when too few bytes exist it throws EndOfStreamException and the position stays unchanged.
	/// </summary>
	public void WriteBytes(byte[] target, int offset, int count)
	{
		if (this.position + count <= this.length)
		{
			Array.Copy(this.buffer, this.position, target, offset, count);
			this.position += count;
			return;
		}
		while (!this.endOfStream && this.position + count > this.length)
		{
			this.FillBuffer();
		}
		if (this.position + count > this.length)
		{
			throw new EndOfStreamException();
		}
		Array.Copy(this.buffer, this.position, target, offset, count);
		this.position += count;
	}

	public byte ReadByteFast()
	{
		// Fast path avoids the fill loop while a byte is already buffered.
		if (this.position < this.length)
		{
			byte[] data = this.buffer;
			int index = this.position;
			this.position = index + 1;
			return data[index];
		}
		return this.ReadByte();
	}

	public short ReadInt16BigEndian()
	{
		// The fast path needs two buffered bytes; the cast to short keeps the sign, so FF FE gives
		// -2.
		if (this.position + 1 < this.length)
		{
			byte[] data = this.buffer;
			int index = this.position;
			this.position = index + 1;
			int high = (int)data[index] << 8;
			byte[] data2 = this.buffer;
			index = this.position;
			this.position = index + 1;
			return (short)(high | (data2[index] & 255));
		}
		int highByte = (int)this.ReadByte() << 8;
		byte low = this.ReadByte();
		return (short)(highByte | (int)low);
	}

	public int ReadUInt16BigEndian()
	{
		if (this.position + 1 < this.length)
		{
			int value = 0 | ((int)this.buffer[this.position++] & 255) << 8;
			return value | ((int)this.buffer[this.position++] & 255);
		}
		// The mask keeps the result in 0..65535, so FF FE gives 65534.
		int result = ((int)this.ReadByte() << 8 | (int)this.ReadByte()) & 65535;
		return result;
	}

	public int ReadInt32BigEndian()
	{
		if (this.position + 3 < this.length)
		{
			int value = 0 | ((int)this.buffer[this.position++] << 24);
			value |= ((int)this.buffer[this.position++] & 255) << 16;
			value |= ((int)this.buffer[this.position++] & 255) << 8;
			return value | ((int)this.buffer[this.position++] & 255);
		}
		return (int)this.ReadByte() << 24 | (int)this.ReadByte() << 16 | (int)this.ReadByte() << 8 | (int)this.ReadByte();
	}

	public long ReadInt32AsInt64BigEndian()
	{
		if (this.position + 3 < this.length)
		{
			int value = 0 | ((int)this.buffer[this.position++] << 24);
			value |= ((int)this.buffer[this.position++] & 255) << 16;
			value |= ((int)this.buffer[this.position++] & 255) << 8;
			// ANDing with -1L changes nothing, so the value is the signed 32-bit one widened: FF
			// FF FF FF gives -1.
			return -1L & (long)(value | ((int)this.buffer[this.position++] & 255));
		}
		return -1L & (long)((int)this.ReadByte() << 24 | (int)this.ReadByte() << 16 | (int)this.ReadByte() << 8 | (int)this.ReadByte());
	}

	public long ReadInt64BigEndian()
	{
		if (this.position + 7 < this.length)
		{
			long value = 0L << 8 | (long)((ulong)this.buffer[this.position++]);
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			return value << 8 | (long)((ulong)this.buffer[this.position++]);
		}
		return (long)((ulong)this.ReadByte()) << 56 | (long)((ulong)this.ReadByte()) << 48 | (long)((ulong)this.ReadByte()) << 40 | (long)((ulong)this.ReadByte()) << 32 | (long)((ulong)this.ReadByte()) << 24 | (long)((ulong)this.ReadByte()) << 16 | (long)((ulong)this.ReadByte()) << 8 | (long)((ulong)this.ReadByte());
	}

	public float ReadSingleBigEndian()
	{
		int value;
		if (this.position + 3 < this.length)
		{
			value = 0 | ((int)this.buffer[this.position++] << 24);
			value |= ((int)this.buffer[this.position++] & 255) << 16;
			value |= ((int)this.buffer[this.position++] & 255) << 8;
			value |= ((int)this.buffer[this.position++] & 255);
		}
		else
		{
			value = (int)this.ReadByte() << 24 | (int)this.ReadByte() << 16 | (int)this.ReadByte() << 8 | (int)this.ReadByte();
		}
		// GetBytes and ToSingle both use machine byte order, so the round trip reinterprets the
		// assembled bits; 3F 80 00 00 gives 1.0f.
		byte[] bytes = BitConverter.GetBytes(value);
		return BitConverter.ToSingle(bytes, 0);
	}

	public double ReadDoubleBigEndian()
	{
		long value;
		if (this.position + 7 < this.length)
		{
			value = 0L << 8 | (long)((ulong)this.buffer[this.position++]);
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
			value = (value << 8 | (long)((ulong)this.buffer[this.position++]));
		}
		else
		{
			value = (long)((ulong)this.ReadByte()) << 56 | (long)((ulong)this.ReadByte()) << 48 | (long)((ulong)this.ReadByte()) << 40 | (long)((ulong)this.ReadByte()) << 32 | (long)((ulong)this.ReadByte()) << 24 | (long)((ulong)this.ReadByte()) << 16 | (long)((ulong)this.ReadByte()) << 8 | (long)((ulong)this.ReadByte());
		}
		// The bits are reinterpreted the same way; 3F F0 00 00 00 00 00 00 gives 1.0.
		byte[] bytes = BitConverter.GetBytes(value);
		return BitConverter.ToDouble(bytes, 0);
	}

	public int SkipBytes(int count)
	{
		// Moves the position without reading; the bound is checked only once the end is known, and
		// count is returned unchanged.
		if (this.endOfStream && this.position + count > this.length)
		{
			throw new EndOfStreamException();
		}
		this.position += count;
		return count;
	}

	public void Flush()
	{
	}

	public void WriteByte(byte value)
	{
		throw new IOException("BIStream Can Not Write");
	}

	public void WriteInt16(int value)
	{
		throw new IOException("BIStream Can Not Write");
	}

	public void WriteChar(int value)
	{
		throw new IOException("BIStream Can Not Write");
	}

	public void WriteInt32(int value)
	{
		throw new IOException("BIStream Can Not Write");
	}

	public void WriteInt64(long value)
	{
		throw new IOException("BIStream Can Not Write");
	}

	public void WriteSingle(float value)
	{
		throw new IOException("BIStream Can Not Write");
	}

	public void WriteDouble(double value)
	{
		throw new IOException("BIStream Can Not Write");
	}

	private Stream stream;

	private int maxSize;

	private int growSize;

	/// <summary>
	/// Holds every byte read since construction, from offset 0.
	/// </summary>
	private byte[] buffer;

	/// <summary>
	/// Count of valid bytes in buffer; position is checked against it.
	/// </summary>
	private int length;

	private int position;

	/// <summary>
	/// Set once a Read returns 0; the stream is then disposed and null.
	/// </summary>
	private bool endOfStream;
}
