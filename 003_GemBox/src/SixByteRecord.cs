/*
 * Six-byte record of two 16-bit values and two bytes, read from a RecordInputStream, written to a
 * byte array or a BiffWriter, and cloned field by field.
 */
using External.NPOI.HSSF.Record;
using System;

internal sealed class SixByteRecord : euv
{
	public SixByteRecord(int field1, int field2, int field3, int field4)
		: base(field1, field2, field3, field4)
	{
	}

	/// <summary>
	/// The length check sits in the first base argument, so fewer than six remaining bytes throw
	/// before any field is read.
	/// </summary>
	public SixByteRecord(RecordInputStream stream)
		: base((stream.Remaining < 6) ? throw new Exception(StringTable.GetLabel(-535815601)) : stream.ReadUShort(), stream.ReadUShort(), stream.ReadUByte(), stream.ReadUByte())
	{
	}

	public int WriteToBuffer(int offset, byte[] data)
	{
		LittleEndianHelper.WriteUInt16(data, offset, ayed());
		LittleEndianHelper.WriteUInt16(data, offset + 2, ayeh());
		LittleEndianHelper.WriteByteAt(data, offset + 4, ayeb());
		LittleEndianHelper.WriteByteAt(data, offset + 5, ayef());
		return 6;
	}

	public void WriteToStream(BiffWriter output)
	{
		output.WriteShort(ayed());
		output.WriteShort(ayeh());
		output.WriteByte(ayeb());
		output.WriteByte(ayef());
	}

	public SixByteRecord Clone()
	{
		return new SixByteRecord(ayed(), ayeh(), ayeb(), ayef());
	}

	/// <summary>
	/// Total bytes for that many records, e.g. 10 records take 60 bytes.
	/// </summary>
	public static int GetRecordSize(int recordSize)
	{
		return recordSize * 6;
	}
}
