/*
 * Reads a seekable stream into an in-memory byte array that grows on demand, and serves reads from
 * a position that can be moved over those bytes. FillBuffer asks for everything left in the stream
 * and grows the array through GrowBuffer as needed. Once a read returns nothing, FillBuffer marks
 * the end and disposes the stream, and from then on the reader works from the buffer alone.
 * Multi-byte reads are big-endian: each one reads straight from the buffer when enough bytes are
 * loaded, and otherwise goes byte by byte through ReadBufferedByte, which fills as needed. Seek
 * and Skip only move the position, and every write member throws.
 */
using System;
using System.IO;

internal sealed class BufferedStreamReader : ByteReader, IPositionable, IFlushable
{
	private Stream stream;
	private int maxSize;
	private int fillIncrement;
	private byte[] buffer;
	private int length;
	private int position;
	private bool endOfStream;

	public int Position()
	{
		return this.position;
	}

	public int BufferOffset()
	{
		return 0;
	}

	public BufferedStreamReader(Stream source, int initialFillSize, int fillIncrement, int maxSize)
	{
		if (initialFillSize < 0 || fillIncrement <= 0 || maxSize <= 0 || source == null)
			throw new ArgumentException();
		this.stream = source;
		// Both sizes get one extra byte unless they are already int.MaxValue, so the default
		// constructor starts with a 262145-byte buffer and keeps maxSize at int.MaxValue.
		if (initialFillSize < 2147483647)
			initialFillSize++;
		this.buffer = new byte[initialFillSize];
		this.fillIncrement = fillIncrement;
		if (maxSize < 2147483647)
			maxSize++;
		this.maxSize = maxSize;
		this.position = 0;
		this.length = 0;
		this.endOfStream = false;
	}

	public BufferedStreamReader(Stream source) : this(source, 262144, 262144, 2147483647)
	{ }

	private void GrowBuffer()
	{
		// Throws IOException once the buffer has reached maxSize; otherwise the new array is
		// fillIncrement bytes longer, and only the first length bytes are copied because nothing
		// beyond them has been filled.
		int num = this.fillIncrement;
		if (this.buffer.Length + num > this.maxSize)
			num = this.maxSize - this.buffer.Length;
		if (num <= 0)
			throw new IOException(StringResources.GetString(1104385011) + this.maxSize.ToString() + StringResources.GetString(1104334907));
		byte[] newBuffer;
		try
		{
			newBuffer = new byte[this.buffer.Length + this.fillIncrement];
		}
		catch (OutOfMemoryException)
		{
			// A failed allocation reaches callers as an IOException instead of
			// OutOfMemoryException.
			throw new IOException(StringResources.GetString(1104384796));
		}
		Array.Copy(this.buffer, 0, newBuffer, 0, this.length);
		this.buffer = newBuffer;
	}

	private void FillBuffer()
	{
		if (this.endOfStream)
			throw new ArgumentException(StringResources.GetString(1104384804));
		// Stream.Length and Position need a seekable stream. When no bytes remain, one byte is
		// still requested so that Read returns 0 and the end is detected. For example, with a
		// 10-byte stream the first fill loads 10 bytes, and the second asks for 1, gets 0 and sets
		// endOfStream.
		int num = (int)(this.stream.Length - this.stream.Position);
		if (num == 0)
		{
			num = 1;
		}
		while (this.length + num > this.buffer.Length)
		{
			this.GrowBuffer();
		}
		int num2;
		// Read may return fewer bytes than asked, so the loop keeps reading until num bytes have
		// arrived or Read returns 0.
		while ((num2 = this.stream.Read(this.buffer, this.length, num)) > 0)
		{
			this.length += num2;
			num -= num2;
			if (num <= 0)
				break;
		}
		// Only a zero-byte Read marks the end, so a fill that reads exactly the remaining bytes
		// leaves endOfStream false until the next fill.
		if (num2 <= 0)
		{
			this.endOfStream = true;
			this.stream.Dispose();
			this.stream = null;
		}
	}

	public void Close()
	{
		this.buffer = null;
		// After the end is reached, FillBuffer has already disposed the stream and cleared the
		// field.
		if (this.endOfStream)
			return;
		this.stream.Dispose();
		this.stream = null;
	}

	public void Seek(int positionOffset)
	{
		// Before the end is known, any offset is accepted and later reads fill up to it. After the
		// end, an offset equal to length is allowed, but reading there throws
		// EndOfStreamException.
		if (this.endOfStream && positionOffset > this.length)
			throw new EndOfStreamException();
		this.position = positionOffset;
	}

	public int GetLength()
	{
		// Loads the entire stream into memory to learn its length.
		while (!this.endOfStream)
		{
			this.FillBuffer();
		}
		return this.length;
	}

	public byte ReadByte()
	{
		return this.ReadBufferedByte();
	}

	public byte ReadBufferedByte()
	{
		while (this.position >= this.length)
		{
			if (this.endOfStream)
				break;
			this.FillBuffer();
		}
		// A position equal to length means the data ran out exactly; a greater position means Seek
		// or Skip moved past the data.
		if (this.position == this.length)
			throw new EndOfStreamException();
		else if (this.position > this.length)
			throw new IOException(StringResources.GetString(1104384862));
		return this.buffer[this.position++];
	}

	public void ReadBytes(byte[] bytes, int offset, int count)
	{
		// If the range is still short after filling, the method throws without copying anything or
		// moving the position.
		while (!this.endOfStream && this.position + count > this.length)
		{
			this.FillBuffer();
		}
		if (this.position + count > this.length)
			throw new EndOfStreamException();
		Array.Copy(this.buffer, this.position, bytes, offset, count);
		this.position += count;
	}

	public byte ReadNextByte()
	{
		if (this.position < this.length)
			return this.buffer[this.position++];
		return this.ReadBufferedByte();
	}

	public short ReadInt16()
	{
		// The cast to short makes the first byte carry the sign, so FF FE gives -2. On the
		// byte-by-byte path, C# evaluates operands left to right, so the first ReadBufferedByte
		// supplies the high byte.
		if (this.position + 1 < this.length)
			return (short)(this.buffer[this.position++] << 8 | 0xFF & this.buffer[this.position++]);
		return (short)(this.ReadBufferedByte() << 8 | this.ReadBufferedByte());
	}

	public int ReadInt32()
	{
		// Reads two bytes and returns them unsigned: 01 02 gives 258 and FF FF gives 65535.
		if (this.position + 1 < this.length)
			return (0xFF & this.buffer[this.position++]) << 8 | 0xFF & this.buffer[this.position++];
		return this.ReadBufferedByte() << 8 | this.ReadBufferedByte();
	}

	public int ReadEncodedInt32()
	{
		// The direct path needs position + 3 < length, meaning all four bytes are already loaded.
		if (this.position + 3 < this.length)
			return this.buffer[this.position++] << 24 | (0xFF & this.buffer[this.position++]) << 16 | (0xFF & this.buffer[this.position++]) << 8 | 0xFF & this.buffer[this.position++];
		return this.ReadBufferedByte() << 24 | this.ReadBufferedByte() << 16 | this.ReadBufferedByte() << 8 | this.ReadBufferedByte();
	}

	public long ReadOffset()
	{
		// The four bytes are masked to 32 bits as a long, so FF FF FF FF gives 4294967295 instead
		// of -1.
		if (this.position + 3 < this.length)
			return 0xFFFFFFFFL & (this.buffer[this.position++] << 24 | (0xFF & this.buffer[this.position++]) << 16 | (0xFF & this.buffer[this.position++]) << 8 | 0xFF & this.buffer[this.position++]);
		return 0xFFFFFFFFL & (this.ReadBufferedByte() << 24 | this.ReadBufferedByte() << 16 | this.ReadBufferedByte() << 8 | this.ReadBufferedByte());
	}

	public long ReadInt64()
	{
		if (this.position + 7 < this.length)
			return (long)((ulong)((ulong)this.buffer[this.position++] << 56 | (ulong)this.buffer[this.position++] << 48 | (ulong)this.buffer[this.position++] << 40 | (ulong)this.buffer[this.position++] << 32 | (ulong)this.buffer[this.position++] << 24 | (ulong)this.buffer[this.position++] << 16 | (ulong)this.buffer[this.position++] << 8) | (ulong)this.buffer[this.position++]);
		return (long)this.ReadBufferedByte() << 56 | (long)this.ReadBufferedByte() << 48 | (long)this.ReadBufferedByte() << 40 | (long)this.ReadBufferedByte() << 32 | (long)this.ReadBufferedByte() << 24 | (long)this.ReadBufferedByte() << 16 | (long)this.ReadBufferedByte() << 8 | this.ReadBufferedByte();
	}

	public float ReadSingle()
	{
		int value;
		if (this.position + 3 < this.length)
			value = this.buffer[this.position++] << 24 | (0xFF & this.buffer[this.position++]) << 16 | (0xFF & this.buffer[this.position++]) << 8 | 0xFF & this.buffer[this.position++];
		else value = this.ReadBufferedByte() << 24 | this.ReadBufferedByte() << 16 | this.ReadBufferedByte() << 8 | this.ReadBufferedByte();
		// The integer's bits are reinterpreted as a float. GetBytes and ToSingle use the same
		// machine byte order, so the bits survive the round trip: 3F 80 00 00 gives 1.0f.
		return BitConverter.ToSingle(BitConverter.GetBytes(value), 0);
	}

	public double ReadDouble()
	{
		long value;
		if (this.position + 7 < this.length)
			value = (long)((ulong)((ulong)this.buffer[this.position++] << 56 | (ulong)this.buffer[this.position++] << 48 | (ulong)this.buffer[this.position++] << 40 | (ulong)this.buffer[this.position++] << 32 | (ulong)this.buffer[this.position++] << 24 | (ulong)this.buffer[this.position++] << 16 | (ulong)this.buffer[this.position++] << 8) | (ulong)this.buffer[this.position++]);
		else value = (long)this.ReadBufferedByte() << 56 | (long)this.ReadBufferedByte() << 48 | (long)this.ReadBufferedByte() << 40 | (long)this.ReadBufferedByte() << 32 | (long)this.ReadBufferedByte() << 24 | (long)this.ReadBufferedByte() << 16 | (long)this.ReadBufferedByte() << 8 | this.ReadBufferedByte();
		// Reinterprets the 64 bits as a double in the same way ReadSingle does for 32 bits.
		return BitConverter.ToDouble(BitConverter.GetBytes(value), 0);
	}

	public int Skip(int count)
	{
		// As with Seek, the bound is checked only once the end of the stream is known.
		if (this.endOfStream && this.position + count > this.length)
			throw new EndOfStreamException();
		this.position += count;
		return count;
	}

	public void Flush()
	{ /* Do nothing. We don't need to finalize. */ }

	/// <summary>
	/// Every write member and SetPosition throws IOException, so this reader can only read.
	/// </summary>
	public void WriteByte(byte value)
	{
		throw new IOException(StringResources.GetString(1104384880));
	}

	public void WriteValue(int value)
	{
		throw new IOException(StringResources.GetString(1104384880));
	}

	public void WriteInt32(int value)
	{
		throw new IOException(StringResources.GetString(1104384880));
	}

	public void WriteCount(int value)
	{
		throw new IOException(StringResources.GetString(1104384880));
	}

	public void SetPosition(long value)
	{
		throw new IOException(StringResources.GetString(1104384880));
	}

	public void WriteSingle(float value)
	{
		throw new IOException(StringResources.GetString(1104384880));
	}

	public void WriteDouble(double value)
	{
		throw new IOException(StringResources.GetString(1104384880));
	}
}
