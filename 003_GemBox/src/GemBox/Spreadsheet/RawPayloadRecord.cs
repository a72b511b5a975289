/// <summary>
/// Record base that keeps its body as the reader's remaining bytes and writes them back unchanged;
/// subclasses cannot override the writing.
/// </summary>
internal abstract class RawPayloadRecord : RecordBase4
{
	private readonly byte[] payload;

	protected sealed override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(payload);
	}

	public RawPayloadRecord(BinaryRecordReader reader)
	{
		payload = reader.ReadRemaining();
	}
}
