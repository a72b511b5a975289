/*
 * Thin wrapper over a ByteWriter2 that exposes its position and length as unsigned 32-bit offsets
 * and forwards typed writes. Signed and unsigned variants of one width go to the same writer call,
 * so only the bit pattern reaches the output.
 */
using System.Diagnostics;
using System.IO;

internal readonly struct OffsetWriter2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ByteWriter2 writer;

	internal OffsetWriter2(ByteWriter2 writer)
	{
		this.writer = writer;
	}

	public uint GetOffset()
	{
		return (uint)writer.GetPosition();
	}

	/// <summary>
	/// Unsigned offsets become int positions through FontFormatTables.ToInt before seeking, and
	/// SetLength uses the same conversion.
	/// </summary>
	public void SetOffset(uint value)
	{
		writer.SetPosition(FontFormatTables.ToInt(value));
	}

	public uint GetLength()
	{
		return (uint)writer.GetLength();
	}

	public void SetLength(uint value)
	{
		writer.SetLength(FontFormatTables.ToInt(value));
	}

	public void WriteByte(byte value)
	{
		writer.WriteByte(value);
	}

	public void WriteSByte(sbyte value)
	{
		writer.WriteByte((byte)value);
	}

	public void WriteUInt16(ushort value)
	{
		writer.WriteShort(value);
	}

	public void WriteInt16(short value)
	{
		writer.WriteShort(value);
	}

	public void WriteInt32(int value)
	{
		writer.WriteInt(value);
	}

	/// <summary>
	/// The uint is cast to int before WriteUInt; in the default unchecked context the cast keeps
	/// all 32 bits, so 0xFFFFFFFF is passed as -1.
	/// </summary>
	public void WriteUInt32(uint value)
	{
		writer.WriteUInt((int)value);
	}

	public void WriteSignedInt(int value)
	{
		writer.WriteUInt(value);
	}

	public void WriteSignedCount(int value)
	{
		writer.WriteUInt(value);
	}

	public void WriteInt16Alt(short value)
	{
		writer.WriteShort(value);
	}

	public void WriteUInt16Alt(ushort value)
	{
		writer.WriteShort(value);
	}

	public void WriteInt16Extra(short value)
	{
		writer.WriteShort(value);
	}

	public void WriteInt64(long value)
	{
		writer.WriteLong(value);
	}

	public void WriteUInt16Extra(ushort value)
	{
		writer.WriteShort(value);
	}

	public void WriteUInt32Alt(uint value)
	{
		writer.WriteUInt((int)value);
	}

	public void WriteUInt32Extra(uint value)
	{
		writer.WriteUInt((int)value);
	}

	public void WriteBytes(byte[] buffer, int offset, int count)
	{
		writer.Write(buffer, offset, count);
	}

	public int WriteFromStream(Stream stream, int count)
	{
		return writer.Write(stream, count);
	}

	public override string ToString()
	{
		return string.Format(null, ResourceStrings.GetString(-1865149564), GetOffset(), GetLength());
	}
}
