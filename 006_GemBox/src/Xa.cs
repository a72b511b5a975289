/*
 * BufferedStreamReader reads a source stream into a growing in-memory buffer on demand and serves
 * big-endian reads from it at a movable position. Fill pulls the rest of the stream, Grow enlarges
 * the buffer in steps up to a cap, and each reader falls back to ReadByte when the buffer lacks
 * the bytes. Once the stream ends, it is disposed and endOfStream makes the buffered length final.
 * The members from WriteByteUnsupported onward all throw IOException. OidEntry pairs an OID string
 * with raw bytes and resolves it to an Oid.
 */
using System;
using System.IO;

internal sealed class BufferedStreamReader : IBufferedStream, IRandomAccess, IDisposableBuffer
{

	private System.IO.Stream stream;

	private readonly int maxCapacity;

	private int growthSize;

	private byte[] buffer;

	private int length;

	private int position;

	private bool endOfStream;

	public BufferedStreamReader(System.IO.Stream source, int initialSize, int growSize, int maxSize)
	{
		if (initialSize < 0 || growSize <= 0 || maxSize <= 0 || source == null)
			throw new System.ArgumentException();
		stream = source;
		// One spare byte is added to the initial and maximum sizes unless that would overflow
		// int.MaxValue.
		if (initialSize < int.MaxValue)
			initialSize++;
		buffer = new byte[initialSize];
		growthSize = growSize;
		if (maxSize < int.MaxValue)
			maxSize++;
		maxCapacity = maxSize;
		position = 0;
		length = 0;
		endOfStream = false;
	}

	public BufferedStreamReader(System.IO.Stream source)
		: this(source, 262144, 262144, 2147483647)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetCapacity()
	{
		return position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetStart()
	{
		return 0;
	}

	private void Grow()
	{
		int i;
		byte[] byteArray;
		i = growthSize;
		if (buffer.Length + i > maxCapacity)
		{
			i = maxCapacity - buffer.Length;
		}
		if (i <= 0)
		{
			throw new System.IO.IOException(ResourceStrings.GetString(-1865211866) + maxCapacity.ToString() + ResourceStrings.GetString(-1865221033));
		}
		try
		{
			byteArray = new byte[buffer.Length + growthSize];
		}
		catch (System.OutOfMemoryException)
		{
			throw new System.IO.IOException(ResourceStrings.GetString(-1865211901));
		}
		System.Array.Copy(buffer, 0, byteArray, 0, length);
		buffer = byteArray;
	}

	private void Fill()
	{
		int i;
		if (endOfStream)
		{
			throw new System.ArgumentException(ResourceStrings.GetString(-1865211797));
		}
		// Asks for every remaining byte at once, which relies on the stream supporting Length and
		// Position. With none left, it still asks for one byte so that a zero-byte read can mark
		// the end.
		i = (int)(stream.Length - stream.Position);
		if (i == 0)
		{
			i = 1;
		}
		while (length + i > buffer.Length)
		{
			Grow();
		}
		int j;
		do
		{
			j = stream.Read(buffer, length, i);
			if (j > 0)
			{
				length += j;
				i -= j;
			}
		}
		while (i > 0 && j > 0);
		// A complete read leaves j positive, so the end is only recorded by a later Fill whose
		// one-byte request reads 0. For a 10-byte stream, the first Fill buffers 10 bytes and the
		// second sets endOfStream.
		if (j <= 0)
		{
			endOfStream = true;
			stream.Dispose();
			stream = null;
		}
	}

	public void Reset()
	{
		buffer = null;
		// Once endOfStream is set the stream is already disposed and null, so it is disposed here
		// only while still open.
		if (!endOfStream)
		{
			stream.Dispose();
			stream = null;
		}
	}

	public void SetOffset(int offset)
	{
		// Before the end is known any offset is accepted, and later reads past the buffered bytes
		// call Fill.
		if (endOfStream && offset > length)
		{
			throw new System.IO.EndOfStreamException();
		}
		else
		{
			position = offset;
			return;
		}
	}

	public int GetOffset()
	{
		// Loads the whole remaining stream and returns the total byte count.
		while (!endOfStream)
		{
			Fill();
		}
		return length;
	}

	public byte GetByte()
	{
		byte r;
		r = ReadByte();
		return r;
	}

	public byte ReadByte()
	{
		// Fills until the position lies inside the buffer or the stream is over. A position
		// exactly at the end gives EndOfStreamException; one beyond it, reachable through
		// SetOffset or Translate, gives IOException.
		while (!endOfStream && position >= length)
		{
			Fill();
		}
		if (position == length)
		{
			throw new System.IO.EndOfStreamException();
		}
		if (position > length)
		{
			throw new System.IO.IOException(ResourceStrings.GetString(-1865211839));
		}
		return buffer[position++];
	}

	public void Write(byte[] target, int offset, int count)
	{
		while (!endOfStream && position + count > length)
		{
			Fill();
		}
		if (position + count > length)
		{
			throw new System.IO.EndOfStreamException();
		}
		// Copies count buffered bytes out to target at offset and moves past them.
		System.Array.Copy(buffer, position, target, offset, count);
		position += count;
		return;
	}

	public byte GetByteCount()
	{
		byte r;
		if (position < length)
		{
			r = buffer[position++];
		}
		else
		{
			r = ReadByte();
		}
		return r;
	}

	public short GetShort()
	{
		short r;
		if (position + 1 < length)
		{
			// Bytes are big-endian: 0x12 0x34 gives 0x1234, and the cast to short makes 0xFF 0xFF
			// read as -1.
			r = (short)(buffer[position++] << 8 | (0xFF & buffer[position++]));
		}
		else
		{
			// C# evaluates operands left to right, so the first ReadByte supplies the high byte.
			r = (short)(ReadByte() << 8 | ReadByte());
		}
		return r;
	}

	public int GetOffset5()
	{
		int r;
		if (position + 1 < length)
		{
			// Same layout as GetShort but unsigned: 0xFF 0xFF gives 65535.
			r = ((0xFF & buffer[position++]) << 8) | (0xFF & buffer[position++]);
		}
		else
		{
			r = ReadByte() << 8 | ReadByte();
		}
		return r;
	}

	public int GetCount()
	{
		int r;
		if (position + 3 < length)
		{
			r = buffer[position++] << 24 | ((0xFF & buffer[position++]) << 16) | ((0xFF & buffer[position++]) << 8) | (0xFF & buffer[position++]);
		}
		else
		{
			r = ReadByte() << 24 | ReadByte() << 16 | ReadByte() << 8 | ReadByte();
		}
		return r;
	}

	public long GetLong()
	{
		long r;
		if (position + 3 < length)
		{
			// The mask keeps the 32-bit value unsigned: 0xFF 0xFF 0xFF 0xFF gives 4294967295
			// rather than -1.
			r = 0xFFFFFFFFL & (buffer[position++] << 24 | ((0xFF & buffer[position++]) << 16) | ((0xFF & buffer[position++]) << 8) | (0xFF & buffer[position++]));
		}
		else
		{
			r = 0xFFFFFFFFL & (ReadByte() << 24 | ReadByte() << 16 | ReadByte() << 8 | ReadByte());
		}
		return r;
	}

	public long GetLong64()
	{
		long r;
		if (position + 7 < length)
		{
			r = (long)(((ulong)buffer[position++] << 56) | ((ulong)buffer[position++] << 48) | ((ulong)buffer[position++] << 40) | ((ulong)buffer[position++] << 32) | ((ulong)buffer[position++] << 24) | ((ulong)buffer[position++] << 16) | ((ulong)buffer[position++] << 8) | buffer[position++]);
		}
		else
		{
			r = ((long)ReadByte() << 56) | ((long)ReadByte() << 48) | ((long)ReadByte() << 40) | ((long)ReadByte() << 32) | ((long)ReadByte() << 24) | ((long)ReadByte() << 16) | ((long)ReadByte() << 8) | ReadByte();
		}
		return r;
	}

	public float GetFloat()
	{
		int i;
		if (position + 3 < length)
		{
			i = buffer[position++] << 24 | ((0xFF & buffer[position++]) << 16) | ((0xFF & buffer[position++]) << 8) | (0xFF & buffer[position++]);
		}
		else
		{
			i = ReadByte() << 24 | ReadByte() << 16 | ReadByte() << 8 | ReadByte();
		}
		// Reinterprets the assembled bits as a float. Both BitConverter calls use the machine's
		// byte order, so the bits pass through unchanged.
		return System.BitConverter.ToSingle(System.BitConverter.GetBytes(i), 0);
	}

	public double GetDouble()
	{
		long l;
		if (position + 7 < length)
		{
			l = (long)(((ulong)buffer[position++] << 56) | ((ulong)buffer[position++] << 48) | ((ulong)buffer[position++] << 40) | ((ulong)buffer[position++] << 32) | ((ulong)buffer[position++] << 24) | ((ulong)buffer[position++] << 16) | ((ulong)buffer[position++] << 8) | buffer[position++]);
		}
		else
		{
			l = ((long)ReadByte() << 56) | ((long)ReadByte() << 48) | ((long)ReadByte() << 40) | ((long)ReadByte() << 32) | ((long)ReadByte() << 24) | ((long)ReadByte() << 16) | ((long)ReadByte() << 8) | ReadByte();
		}
		return BitConverter.ToDouble(BitConverter.GetBytes(l), 0);
	}

	public int Translate(int count)
	{
		// Like SetOffset, this moves past the buffered bytes only while the end is unknown, and it
		// returns the count unchanged.
		if (endOfStream && position + count > length)
		{
			throw new System.IO.EndOfStreamException();
		}
		else
		{
			position += count;
			return count;
		}
	}

	public void Flush()
	{
		return;
	}

	public void WriteByteUnsupported(byte value)
	{
		throw new System.IO.IOException(ResourceStrings.GetString(-1865211737));
	}

	public void SetWidth(int value)
	{
		throw new System.IO.IOException(ResourceStrings.GetString(-1865211737));
	}

	public void SetHeight(int value)
	{
		throw new System.IO.IOException(ResourceStrings.GetString(-1865211737));
	}

	public void SetDepth(int value)
	{
		throw new System.IO.IOException(ResourceStrings.GetString(-1865211737));
	}

	public void SetLength(long value)
	{
		throw new System.IO.IOException(ResourceStrings.GetString(-1865211737));
	}

	public void SetScale(float value)
	{
		throw new System.IO.IOException(ResourceStrings.GetString(-1865211737));
	}

	public void SetRatio(double value)
	{
		throw new System.IO.IOException(ResourceStrings.GetString(-1865211737));
	}
}

internal readonly struct OidEntry
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string value;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] rawData;
	internal OidEntry(string value, byte[] rawData)
	{
		this.value = value;
		this.rawData = rawData;
	}
	public System.Security.Cryptography.Oid ToOid()
	{
		// When the lookup yields null, this falls back to a new Oid whose friendly name is the
		// value itself.
		return HashCatalog.buro.GetOidByValue(value) ??
			new System.Security.Cryptography.Oid(value, value);
	}
	public byte[] GetRawBytes()
	{
		// Hands out the stored array, so changes made by the caller show in this entry.
		return rawData;
	}
	public override string ToString()
	{
		return NameTableBuilder.FormatOid(ToOid());
	}
}
