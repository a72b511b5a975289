
internal sealed class IndexedRecord : RecordBase5
{
	private short index;
	private RecordPayload payload;

	/// <summary>
	/// Read order is a 16-bit index, then the payload; WriteTo must keep the same order.
	/// </summary>
	public IndexedRecord(BinaryRecordReader reader)
	{
		SetIndex(reader.ReadInt16());
		SetPayload(new RecordPayload(reader));
	}

	/// <summary>
	/// This constructor leaves the payload null, and WriteTo would fail until SetPayload is called.
	/// </summary>
	public IndexedRecord()
	{
	}

	public short GetIndex()
	{
		return index;
	}

	public void SetIndex(short value)
	{
		index = value;
	}

	public RecordPayload GetPayload()
	{
		return payload;
	}

	public void SetPayload(RecordPayload value)
	{
		payload = value;
	}

	public override void WriteTo(BinaryBitWriter writer)
	{
		writer.Write(GetIndex());
		GetPayload().WriteTo(writer);
	}
}
