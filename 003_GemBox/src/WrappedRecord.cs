/// <summary>
/// Record with identifier 507 that holds one RecordBody. Reading skips the header before parsing
/// the body, and writing emits fifteen zero bits and one set bit before the body.
/// </summary>
internal sealed class WrappedRecord : RecordBase4
{
	private RecordBody body;

	public WrappedRecord(BinaryRecordReader reader)
	{
		reader.SkipHeader();
		SetBody(new RecordBody(reader));
	}

	public WrappedRecord()
	{
		SetBody(new RecordBody());
	}

	public override int GetRecordId()
	{
		return 507;
	}

	public RecordBody GetBody()
	{
		return body;
	}

	public void SetBody(RecordBody value)
	{
		body = value;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.WriteZeroBits(15);
		writer.WriteBit(true);
		GetBody().Write(writer);
	}
}
