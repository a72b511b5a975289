/// <summary>
/// Record type 35 whose reading and writing are left to RawPayloadRecord.
/// </summary>
internal sealed class ChartRecordWrapper : RawPayloadRecord
{
	public ChartRecordWrapper(BinaryRecordReader reader) : base(reader)
	{
	}

	public override int GetRecordId()
	{
		return 35;
	}
}
