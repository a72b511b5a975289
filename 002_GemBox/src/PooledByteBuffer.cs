/*
 * Gives each thread one growable byte array with a cursor and a logical length, used to read and
 * write big-endian integers of 1 to 8 bytes, copy blocks and move data to and from streams.
 * Dispose does nothing and GetInstance returns the same object on a thread, so a caller has to
 * Reset or set the position itself. Reads and writes move position without checking it against
 * length.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class PooledByteBuffer : IDisposable
{
	/// <summary>
	/// The holder field is ThreadStatic, so lazy creation happens once per thread and two threads
	/// never share a buffer.
	/// </summary>
	public static PooledByteBuffer GetInstance()
	{
		ThreadHolder holder = PooledByteBuffer.threadHolder;
		if (holder == null)
		{
			ThreadHolder created = new ThreadHolder
			{
				Instance = new PooledByteBuffer()
			};
			holder = created;
			PooledByteBuffer.threadHolder = created;
		}
		return holder.Instance;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] buffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int length;

	[ThreadStatic, DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static PooledByteBuffer.ThreadHolder threadHolder;

	private PooledByteBuffer()
	{
		this.buffer = new byte[4096];
	}

	private PooledByteBuffer(int capacity)
	{
		this.buffer = new byte[capacity];
	}

	public void Dispose()
	{
	}

	public int GetPosition()
	{
		return this.position;
	}

	public void SetPosition(int position)
	{
		this.position = position;
	}

	public int GetLength()
	{
		return this.length;
	}

	/// <summary>
	/// Growth doubles from the current capacity until the request fits, so 4096 asked for 10000
	/// becomes 8192 and then 16384; only the old length's bytes are copied. Shrinking keeps the
	/// array.
	/// </summary>
	public void SetLength(int length)
	{
		if (this.buffer.Length < length)
		{
			int i;
			for (i = this.buffer.Length; i < length; i <<= 1)
			{
			}
			byte[] array = new byte[i];
			Buffer.BlockCopy(this.buffer, 0, array, 0, this.length);
			this.buffer = array;
		}
		this.length = length;
	}

	/// <summary>
	/// Allocates a fresh array without copying, so existing contents are lost. The size is rounded
	/// up to a multiple of four, so 4097 becomes 4100.
	/// </summary>
	public void EnsureCapacity(int capacity)
	{
		if (this.buffer.Length < capacity)
		{
			int i;
			for (i = capacity; (i & 3) != 0; i++)
			{
			}
			this.buffer = new byte[i];
		}
	}

	public void Reset()
	{
		this.position = 0;
		this.length = 0;
	}

	/// <summary>
	/// Also drops a grown array back to 4096 bytes, while Reset keeps it.
	/// </summary>
	public void ResetToDefault()
	{
		this.position = 0;
		this.length = 0;
		this.buffer = new byte[4096];
	}

	public byte ReadByte()
	{
		return this.buffer[this.position++];
	}

	public void WriteByte(byte value)
	{
		this.buffer[this.position++] = value;
	}

	/// <summary>
	/// The result is unsigned, 0 to 65535, because the bytes are combined in an int; ReadInt24
	/// likewise gives 0 to 16777215, while ReadInt32 can be negative.
	/// </summary>
	public int ReadInt16()
	{
		int value = (this.buffer[this.position] << 8 | this.buffer[this.position + 1]);
		this.position += 2;
		return value;
	}

	public void WriteInt16(int value)
	{
		this.buffer[this.position] = (byte)(value >> 8);
		this.buffer[this.position + 1] = (byte)value;
		this.position += 2;
	}

	public int ReadInt24()
	{
		int value = (this.buffer[this.position] << 16 | this.buffer[this.position + 1] << 8 | this.buffer[this.position + 2]);
		this.position += 3;
		return value;
	}

	public void WriteInt24(int value)
	{
		this.buffer[this.position] = (byte)(value >> 16);
		this.buffer[this.position + 1] = (byte)(value >> 8);
		this.buffer[this.position + 2] = (byte)value;
		this.position += 3;
	}

	public int ReadInt32()
	{
		int value = this.buffer[this.position] << 24 | this.buffer[this.position + 1] << 16 | this.buffer[this.position + 2] << 8 | this.buffer[this.position + 3];
		this.position += 4;
		return value;
	}

	public void WriteInt32(int value)
	{
		this.buffer[this.position] = (byte)(value >> 24);
		this.buffer[this.position + 1] = (byte)(value >> 16);
		this.buffer[this.position + 2] = (byte)(value >> 8);
		this.buffer[this.position + 3] = (byte)value;
		this.position += 4;
	}

	public long ReadInt64()
	{
		// The low word is cast to uint so its top bit does not sign-extend into the high half:
		// bytes 00 00 00 01 FF FF FF FF give 8589934591.
		long value = (long)(this.buffer[this.position] << 24 | this.buffer[this.position + 1] << 16 | this.buffer[this.position + 2] << 8 | this.buffer[this.position + 3]) << 32 | (uint)(this.buffer[this.position + 4] << 24 | this.buffer[this.position + 5] << 16 | this.buffer[this.position + 6] << 8 | this.buffer[this.position + 7]);
		this.position += 8;
		return value;
	}

	public void WriteInt64(long value)
	{
		this.buffer[this.position] = (byte)(value >> 56);
		this.buffer[this.position + 1] = (byte)(value >> 48);
		this.buffer[this.position + 2] = (byte)(value >> 40);
		this.buffer[this.position + 3] = (byte)(value >> 32);
		this.buffer[this.position + 4] = (byte)(value >> 24);
		this.buffer[this.position + 5] = (byte)(value >> 16);
		this.buffer[this.position + 6] = (byte)(value >> 8);
		this.buffer[this.position + 7] = (byte)value;
		this.position += 8;
	}

	public void ReadBytes(byte[] destination, int offset, int count)
	{
		Buffer.BlockCopy(this.buffer, this.position, destination, offset, count);
		this.position += count;
	}

	public void WriteBytes(byte[] source, int offset, int count)
	{
		Buffer.BlockCopy(source, offset, this.buffer, this.position, count);
		this.position += count;
	}

	public void WriteToStream(Stream stream, int count)
	{
		stream.Write(this.buffer, this.position, count);
		this.position += count;
	}

	public int ReadFromStream(Stream stream, int count)
	{
		// Position advances by the bytes actually read, which can be fewer than count.
		int bytesRead = stream.Read(this.buffer, this.position, count);
		this.position += bytesRead;
		return bytesRead;
	}

	/// <summary>
	/// Reads the trailing 0 to 3 bytes after offset as one big-endian value and reports the count
	/// in count. It returns -1 when four or more bytes remain.
	/// </summary>
	public int ReadRemainder(int offset, out int count)
	{
		// The count comes from offset, but the bytes are read at the current position, which then
		// advances by count.
		count = this.length - offset;
		switch (count)
		{
			case 0:
			    return 0;
			
			case 1:
			    return this.ReadByte();
			
			case 2:
			    return this.ReadInt16();
			
			case 3:
			    return this.ReadInt24();
			
			default:
			    return -1;
		}
	}

	public int PadToAlignment()
	{
		// Rounds length up to a multiple of four, so 10 becomes 12 with padding 2. The zeros are
		// written at position, so they fill the gap only when position sits at the old length.
		int alignedLength = this.length + 3 & -4;
		int padding = alignedLength - this.length;
		if (padding > 0)
		{
			this.SetLength(alignedLength);
			switch (padding)
			{
				case 1:
				    this.WriteByte(0);
				    break;
				
				case 2:
				    this.WriteInt16(0);
				    break;
				
				case 3:
				    this.WriteInt24(0);
				    break;
			}
		}
		return padding;
	}

	/// <summary>
	/// Sums big-endian 32-bit words from position to length, wrapping on overflow, so callers must
	/// keep length a multiple of four. With isHeadTable set, the word at offset 8 is subtracted so that field
	/// does not count toward the sum.
	/// </summary>
	public int ComputeChecksum(bool isHeadTable)
	{
		int checksum = 0;
		while (this.position < this.length)
		{
			checksum += this.ReadInt32();
		}
		// The word at offset 8 is cancelled only if the loop began at or before that offset.
		// Position is left at 12.
		if (isHeadTable)
		{
			this.position = 8;
			checksum -= this.ReadInt32();
		}
		return checksum;
	}

	public override string ToString()
	{
		return string.Format(null, ResourceStrings.ResolveString(1898185698), this.GetPosition(), this.GetLength());
	}

	private sealed class ThreadHolder
	{
		public PooledByteBuffer Instance;
	}
}
