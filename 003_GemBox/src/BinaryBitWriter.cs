/*
 * Writes binary data through a wrapped BinaryWriter, mixing whole values with single packed bits.
 * Bits collect in a one-byte buffer and are written out once eight have gathered. Every byte-level
 * write first checks that no partial byte is pending and throws if one is, so a run of bits must
 * reach a multiple of eight before whole values follow. Build runs a callback against a writer
 * over a memory stream and returns the bytes it produced.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class BinaryBitWriter : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BinaryWriter writer;

	/// <summary>
	/// Bits gathered so far for the next byte; bitCount (0 to 7 between calls) says how many of
	/// them are valid.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte bitBuffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bitCount;

	public BinaryBitWriter(BinaryWriter binaryWriter)
	{
		writer = binaryWriter;
	}

	public void Write(byte value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void Write(byte[] value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void Write(double value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void Write(short value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void Write(int value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void Write(long value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void Write(float value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void Write(ushort value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void Write(uint value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void Write(ulong value)
	{
		EnsureByteAligned();
		writer.Write(value);
	}

	public void WriteVarInt(int value)
	{
		// Writes seven bits per byte, lowest group first, with the high bit set on all but the
		// last byte. For example, 300 writes 0xAC then 0x02. The uint cast makes negative values
		// take five bytes.
		uint remaining = (uint)value;
		for (; remaining >= 128; remaining >>= 7)
		{
			Write((byte)(remaining | 0x80));
		}
		Write((byte)remaining);
	}

	public void WriteString(string value)
	{
		if (value == null)
		{
			// Null is marked by an all-ones length instead of a character count.
			Write(uint.MaxValue);
			return;
		}
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		// The length is the number of UTF-16 code units, not the number of bytes.
		Write(bytes.Length / 2);
		Write(bytes);
	}

	public void WriteStringOrEmpty(string value)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(value ?? string.Empty);
		Write((ushort)(bytes.Length / 2));
		Write(bytes);
	}

	public void WriteBytesWithLength(byte[] value)
	{
		Write(value.Length);
		Write(value);
	}

	public void WritePadding(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Write((byte)0);
		}
	}

	public void WriteInt24(int value)
	{
		// Writes the low byte first; bits above 23 are dropped.
		Write((byte)value);
		Write((byte)(value >> 8));
		Write((byte)(value >> 16));
	}

	public void WriteBit(bool value)
	{
		AppendBit((value ? 1 : 0));
	}

	private void AppendBit(int value)
	{
		bitBuffer = (byte)BitOps.SetBit(bitBuffer, value, bitCount);
		bitCount++;
		FlushCompletedByte();
	}

	public void WriteZeroBits(int value)
	{
		WriteBits(0, value);
	}

	/// <summary>
	/// Emits the low count bits of value, least significant first.
	/// </summary>
	public void WriteBits(int value, int count)
	{
		for (int i = 0; i < count; i++)
		{
			AppendBit(value & 1);
			value >>= 1;
		}
	}

	private void FlushCompletedByte()
	{
		if (bitCount == 8)
		{
			bitCount = 0;
			writer.Write(bitBuffer);
			bitBuffer = 0;
		}
	}

	private void EnsureByteAligned()
	{
		if (bitCount != 0)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535156946));
		}
	}

	public void Dispose()
	{
		writer.Dispose();
	}

	/// <summary>
	/// Pending bits that do not yet fill a byte are not written by Flush.
	/// </summary>
	public void Flush()
	{
		writer.Flush();
	}

	public static byte[] Build(Action<BinaryBitWriter> action)
	{
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			BinaryBitWriter writer = new BinaryBitWriter(new BinaryWriter(memoryStream));
			action(writer);
			memoryStream.Position = 0L;
			return memoryStream.ToArray();
		}
		finally
		{
			((IDisposable)memoryStream).Dispose();
		}
	}
}
