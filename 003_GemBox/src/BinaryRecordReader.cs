/*
 * Reads little-endian values from a BinaryReader while keeping its own byte count, so callers can
 * bound a read to a record and can also read single bits. Every byte-level read first calls
 * EnsureCanRead and then advances the position by the value's size. SetLimit restarts the count at
 * zero, so a limit is measured from the point where it was set. Bit reads share the same stream: a
 * byte is pulled only when a new bit run starts, and byte reads are refused until all eight bits
 * of that byte are used.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class BinaryRecordReader : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BinaryReader reader;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte bitBuffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bitIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int limit = -1;

	public BinaryRecordReader(BinaryReader reader)
	{
		this.reader = reader;
	}

	public int GetPosition()
	{
		return position;
	}

	private void SetPosition(int value)
	{
		position = value;
	}

	public byte ReadByte()
	{
		EnsureCanRead(1);
		SetPosition(GetPosition() + 1);
		return reader.ReadByte();
	}

	public byte[] ReadBytes(int count)
	{
		EnsureCanRead(count);
		SetPosition(GetPosition() + count);
		return reader.ReadBytes(count);
	}

	public double ReadDouble()
	{
		EnsureCanRead(8);
		SetPosition(GetPosition() + 8);
		return reader.ReadDouble();
	}

	public short ReadInt16()
	{
		EnsureCanRead(2);
		SetPosition(GetPosition() + 2);
		return reader.ReadInt16();
	}

	public int ReadInt32()
	{
		EnsureCanRead(4);
		SetPosition(GetPosition() + 4);
		return reader.ReadInt32();
	}

	public long ReadInt64()
	{
		EnsureCanRead(8);
		SetPosition(GetPosition() + 8);
		return reader.ReadInt64();
	}

	public ushort ReadUInt16()
	{
		EnsureCanRead(2);
		SetPosition(GetPosition() + 2);
		return reader.ReadUInt16();
	}

	public uint ReadUInt32()
	{
		EnsureCanRead(4);
		SetPosition(GetPosition() + 4);
		return reader.ReadUInt32();
	}

	public ulong ReadUInt64()
	{
		EnsureCanRead(8);
		SetPosition(GetPosition() + 8);
		return reader.ReadUInt64();
	}

	/// <summary>
	/// Reads groups of 7 bits, lowest group first, and keeps reading while the high bit is set;
	/// bytes 0xAC 0x02 give 0x2C | (0x02 &lt;&lt; 7) = 44 + 256 = 300.
	/// </summary>
	public int ReadVarInt()
	{
		int value = 0;
		int shift = 0;
		byte current;
		do
		{
			// After five bytes the shift reaches 35, so a sixth continuation byte raises
			// FormatException instead of shifting past the int.
			if (shift == 35)
			{
				throw new FormatException();
			}
			current = ReadByte();
			value |= (current & 127) << shift;
			shift += 7;
		}
		while ((current & 128) != 0);
		return value;
	}

	public bool HasRemaining()
	{
		// With no limit this is -1 minus a non-negative position, so it reports false.
		return limit - GetPosition() > 0;
	}

	public byte[] ReadRemaining()
	{
		return ReadBytes(limit - GetPosition());
	}

	public string ReadNullableString()
	{
		// A length of uint.MaxValue marks null; any other length counts UTF-16 code units of two
		// bytes each.
		uint length = ReadUInt32();
		if (length == uint.MaxValue)
		{
			return null;
		}
		byte[] bytes = ReadBytes((int)length * 2);
		return Encoding.Unicode.GetString(bytes);
	}

	public string ReadString() => ReadNullableString();

	public string ReadShortString()
	{
		ushort length = ReadUInt16();
		byte[] bytes = ReadBytes(length * 2);
		return Encoding.Unicode.GetString(bytes);
	}

	public byte[] ReadByteArray()
	{
		int length = ReadInt32();
		return ReadBytes(length);
	}

	public int ReadInt24()
	{
		byte low = ReadByte();
		byte middle = ReadByte();
		// Bytes 0x01 0x02 0x03 give 0x030201; the first byte is the lowest.
		return ReadByte() << 16 | middle << 8 | low;
	}

	public bool ReadBit()
	{
		// A fresh byte is read only when bitIndex is 0, which is also the only state in which
		// ReadByte passes EnsureCanRead.
		LoadBitBuffer();
		bool bit = BitOps.IsBitSet(bitBuffer, bitIndex);
		bitIndex++;
		// Once the eighth bit is taken, the index returns to 0 so that byte reads are allowed
		// again.
		ResetBitBufferIfConsumed();
		return bit;
	}

	public int ReadBits(int count)
	{
		int value = 0;
		for (int i = 0; i < count; i++)
		{
			// The first bit read lands at index 0 of the result, the next at index 1, and so on.
			value = BitOps.SetBit(value, ReadBit(), i);
		}
		return value;
	}

	public void SkipBits(int count) => ReadBits(count);

	private void LoadBitBuffer()
	{
		if (bitIndex == 0)
		{
			bitBuffer = ReadByte();
		}
	}

	private void ResetBitBufferIfConsumed()
	{
		if (bitIndex == 8)
		{
			bitIndex = 0;
			bitBuffer = 0;
		}
	}

	private void EnsureCanRead(int count)
	{
		if (limit >= 0 && GetPosition() + count > limit)
		{
			throw new ParseException(StringTable.GetLabel(-535156798));
		}
		// Byte reads must stay byte-aligned; a partly consumed bit byte blocks them.
		if (bitIndex != 0)
		{
			throw new ParseException(StringTable.GetLabel(-535156976));
		}
	}

	public void SetLimit(int value)
	{
		limit = value;
		SetPosition(0);
	}

	public void ClearLimit()
	{
		// Clears the bound but leaves the position counting from the last SetLimit.
		limit = -1;
	}

	public void Dispose()
	{
		((IDisposable)reader).Dispose();
	}
}
