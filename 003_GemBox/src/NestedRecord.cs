/// <summary>
/// Record made of a 16-bit code followed by a nested FlagsRecord3 read from the same reader.
/// WriteTo emits them in that order and hands the payload to its own WriteTo.
/// </summary>
internal sealed class NestedRecord : RecordBase5
{
	private ushort code;

	private FlagsRecord3 payload;

	public NestedRecord(BinaryRecordReader reader)
	{
		SetCode(reader.ReadUInt16());
		SetPayload(new FlagsRecord3(reader));
	}

	public ushort GetCode()
	{
		return code;
	}

	public void SetCode(ushort value)
	{
		code = value;
	}

	public FlagsRecord3 GetPayload()
	{
		return payload;
	}

	public void SetPayload(FlagsRecord3 value)
	{
		payload = value;
	}

	public override void WriteTo(BinaryBitWriter writer)
	{
		writer.Write(GetCode());
		GetPayload().WriteTo(writer);
	}
}
