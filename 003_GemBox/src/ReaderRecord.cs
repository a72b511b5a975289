/// <summary>
/// Record with id 574 that keeps its payload raw, exactly as read.
/// </summary>
internal sealed class ReaderRecord : RawPayloadRecord
{
	public ReaderRecord(BinaryRecordReader reader) : base(reader)
	{
	}

	public override int GetRecordId() => 574;
}
