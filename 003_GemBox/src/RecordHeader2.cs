/*
 * A record with id 175 that carries seven numeric fields. The reader constructor consumes 24 bytes
 * in a fixed order: three 16-bit, one 32-bit and three 16-bit values are interleaved as shown,
 * then 2 and 4 bytes that are skipped, then a 32-bit value. ProcessRecord writes the same layout,
 * with padding where the reader discarded bytes.
 */
using System.Runtime.CompilerServices;

internal sealed class RecordHeader2 : RecordBase4
{
	private ushort field1;

	private ushort field2;

	private uint field3;

	private ushort field4;

	private ushort field5;

	private ushort field6;

	private uint field7;

	public RecordHeader2(BinaryRecordReader reader)
	{
		SetField1(reader.ReadUInt16());
		SetField2(reader.ReadUInt16());
		SetField3(reader.ReadUInt32());
		SetField4(reader.ReadUInt16());
		SetField5(reader.ReadUInt16());
		SetField6(reader.ReadUInt16());
		// These six bytes are not kept, so their content is not reproduced when the record is
		// written back.
		reader.ReadBytes(2);
		reader.ReadBytes(4);
		SetField7(reader.ReadUInt32());
	}

	/// <summary>
	/// Leaves every field at zero.
	/// </summary>
	public RecordHeader2()
	{
	}

	[SpecialName]
	public override int GetRecordId()
	{
		return 175;
	}

	public ushort GetField1()
	{
		return field1;
	}

	public void SetField1(ushort value)
	{
		field1 = value;
	}

	public ushort GetField2()
	{
		return field2;
	}

	public void SetField2(ushort value)
	{
		field2 = value;
	}

	public uint GetField3()
	{
		return field3;
	}

	public void SetField3(uint value)
	{
		field3 = value;
	}

	public ushort GetField4()
	{
		return field4;
	}

	public void SetField4(ushort value)
	{
		field4 = value;
	}

	public ushort GetField5()
	{
		return field5;
	}

	public void SetField5(ushort value)
	{
		field5 = value;
	}

	public ushort GetField6()
	{
		return field6;
	}

	public void SetField6(ushort value)
	{
		field6 = value;
	}

	public uint GetField7()
	{
		return field7;
	}

	public void SetField7(uint value)
	{
		field7 = value;
	}

	/// <summary>
	/// The write order must match the reader constructor's order, or a written record would not
	/// read back into the same fields.
	/// </summary>
	protected override void ProcessRecord(BinaryBitWriter output)
	{
		output.Write(GetField1());
		output.Write(GetField2());
		output.Write(GetField3());
		output.Write(GetField4());
		output.Write(GetField5());
		output.Write(GetField6());
		output.WritePadding(2);
		output.WritePadding(4);
		output.Write(GetField7());
	}
}
