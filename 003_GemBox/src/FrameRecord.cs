/// <summary>
/// Record of an unsigned sequence number and a signed count. They are read as a 32-bit unsigned
/// then a 32-bit signed value, and WriteTo emits them in the same order, so a written record reads
/// back unchanged.
/// </summary>
internal sealed class FrameRecord : RecordBase5
{
	private uint sequenceNumber;

	private int count;

	public FrameRecord(BinaryRecordReader reader)
	{
		SetSequenceNumber(reader.ReadUInt32());
		SetCount(reader.ReadInt32());
	}

	public FrameRecord()
	{
	}

	public uint GetSequenceNumber()
	{
		return sequenceNumber;
	}

	public void SetSequenceNumber(uint value)
	{
		sequenceNumber = value;
	}

	public int GetCount()
	{
		return count;
	}

	public void SetCount(int value)
	{
		count = value;
	}

	public override void WriteTo(BinaryBitWriter writer)
	{
		writer.Write(GetSequenceNumber());
		writer.Write(GetCount());
	}
}
