/*
 * A readonly struct that wraps a BufferWriter. It forwards offset, size, read and write calls to
 * that writer's methods and casts each result to the width and sign its name gives. It keeps no
 * state besides the wrapped writer.
 */
using System.Diagnostics;
using System.IO;

internal readonly struct BinaryCursor
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BufferWriter buffer;

	internal BinaryCursor(BufferWriter reader)
	{
		buffer = reader;
	}

	public uint GetOffset()
	{
		return (uint)buffer.pvd();
	}

	public void SetOffset(uint value)
	{
		// The value goes through ByteOrder.sbm before the writer sees it.
		buffer.pve(ByteOrder.sbm(value));
	}

	public uint GetSize()
	{
		return (uint)buffer.pvf();
	}

	public byte ReadByte()
	{
		return buffer.pvk();
	}

	public sbyte ReadSByte()
	{
		return (sbyte)buffer.pvk();
	}

	/// <summary>
	/// Every 16-bit read calls pvm and differs only in the cast. If pvm yields 0xFFFF, the unsigned
	/// readers return 65535 and the signed ones return -1.
	/// </summary>
	public ushort ReadUInt16()
	{
		return (ushort)buffer.pvm();
	}

	public short ReadInt16()
	{
		return (short)buffer.pvm();
	}

	public int ReadInt32()
	{
		return buffer.pvo();
	}

	public uint ReadUInt32()
	{
		return (uint)buffer.pvq();
	}

	/// <summary>
	/// ReadInt32Signed and ReadInt32Raw both return pvq unchanged. They give the same result.
	/// </summary>
	public int ReadInt32Signed()
	{
		return buffer.pvq();
	}

	public int ReadInt32Raw()
	{
		return buffer.pvq();
	}

	public short ReadInt16Padded()
	{
		return (short)buffer.pvm();
	}

	public ushort ReadUInt16Padded()
	{
		return (ushort)buffer.pvm();
	}

	public short ReadInt16Aligned()
	{
		return (short)buffer.pvm();
	}

	public long ReadInt64()
	{
		return buffer.pvs();
	}

	public ushort ReadUInt16Aligned()
	{
		return (ushort)buffer.pvm();
	}

	public uint ReadUInt32Aligned()
	{
		return (uint)buffer.pvq();
	}

	public uint ReadUInt32Raw()
	{
		return (uint)buffer.pvq();
	}

	public void WriteBytes(byte[] data, int offset, int count)
	{
		buffer.pvu(data, offset, count);
	}

	public void WriteStream(Stream stream, int count)
	{
		buffer.pvu(stream, count);
	}

	public uint ReadBoolEncoded(bool isVar)
	{
		return (uint)buffer.pvy(isVar);
	}

	public void WriteUInt32(uint value)
	{
		// Converts with ByteOrder.sbm before calling pvg, then always calls pvx.
		buffer.pvg(ByteOrder.sbm(value));
		buffer.pvx();
	}

	public override string ToString()
	{
		// Fills the resource format string with the current offset and size.
		return string.Format(null, StringResources.GetString(1104278036), GetOffset(), GetSize());
	}
}
