/// <summary>
/// Record carrying two unsigned 16-bit values: the reading constructor takes the first and then the
/// second from the reader, and WriteTo writes them back in that same order, so both sides must keep
/// this field order for a record to round-trip.
/// </summary>
internal sealed class IndexPairRecord
	: RecordBase5
{
	private ushort firstValue;
	private ushort secondValue;

	#region Constructors

	public IndexPairRecord(BinaryRecordReader reader)
	{
		SetFirstValue(reader.ReadUInt16());
		SetSecondValue(reader.ReadUInt16());
	}

	public IndexPairRecord()
	{
	}

	#endregion

	#region Accessors

	public ushort GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(ushort value)
	{
		firstValue = value;
	}

	public ushort GetSecondValue()
	{
		return secondValue;
	}

	public void SetSecondValue(ushort value)
	{
		secondValue = value;
	}

	#endregion

	#region Instance Methods (1)

	public override void WriteTo(BinaryBitWriter writer)
	{
		writer.Write(GetFirstValue());
		writer.Write(GetSecondValue());
	}

	#endregion
}
