/*
 * Wraps a PooledByteBuffer and forwards each call to it, exposing its position and length as
 * unsigned values and its typed reads with casts to the wanted width and sign. Several members
 * reach the same buffer call under different names and differ only in the cast applied.
 */
using System;
using System.IO;

internal readonly struct FieldReader
{
	private readonly PooledByteBuffer buffer;

	internal FieldReader(PooledByteBuffer buffer)
	{
		this.buffer = buffer;
	}

	public uint ReadUInt32()
	{
		// Despite the name, this returns the buffer's current position, not a value read from it.
		return (uint)buffer.GetPosition();
	}

	public void WriteUInt32(uint value)
	{
		// The value goes through ErrorText.rfa before it becomes the new position.
		buffer.SetPosition(ErrorText.rfa(value));
	}

	public uint ReadUInt32Be()
	{
		// Returns the buffer length, not data read from it.
		return (uint)buffer.GetLength();
	}

	public byte ReadByte()
	{
		return buffer.ReadByte();
	}

	public sbyte ReadSByte()
	{
		return (sbyte)buffer.ReadByte();
	}

	public ushort ReadUInt16()
	{
		// The cast keeps the low 16 bits, so a read of -1 comes back as 65535.
		return (ushort)buffer.ReadInt16();
	}

	public short ReadInt16()
	{
		return (short)buffer.ReadInt16();
	}

	public int ReadInt32()
	{
		// Reads a 24-bit value through ReadInt24, not four bytes.
		return buffer.ReadInt24();
	}

	public uint ReadUInt32Unsigned()
	{
		return (uint)buffer.ReadInt32();
	}

	public int ReadInt32Signed()
	{
		return buffer.ReadInt32();
	}

	public int ReadInt32Alt()
	{
		return buffer.ReadInt32();
	}

	public short ReadInt16Two()
	{
		return (short)buffer.ReadInt16();
	}

	public ushort ReadUInt16Two()
	{
		return (ushort)buffer.ReadInt16();
	}

	public short ReadInt16Again()
	{
		return (short)buffer.ReadInt16();
	}

	public long ReadInt64()
	{
		return buffer.ReadInt64();
	}

	public ushort ReadUInt16Value()
	{
		return (ushort)buffer.ReadInt16();
	}

	public uint ReadUInt32Value()
	{
		return (uint)buffer.ReadInt32();
	}

	public uint ReadUInt32Other()
	{
		return (uint)buffer.ReadInt32();
	}

	public void ReadBytes(byte[] destination, int offset, int count)
	{
		buffer.ReadBytes(destination, offset, count);
	}

	public void CopyToStream(Stream destination, int count)
	{
		buffer.WriteToStream(destination, count);
	}

	public uint ReadFlagBits(bool flag)
	{
		return (uint)buffer.ComputeChecksum(flag);
	}

	public void WriteUInt32AndFlush(uint value)
	{
		buffer.SetLength(ErrorText.rfa(value));
		buffer.PadToAlignment();
	}

	public override string ToString()
	{
		// Formats the position and length; a null provider makes string.Format use the current
		// culture.
		return string.Format((IFormatProvider)null, ResourceStrings.ResolveString(1898185665), ReadUInt32(), ReadUInt32Be());
	}
}
