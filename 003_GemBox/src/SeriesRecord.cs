/*
 * A raw-payload record identified by record id 662.
 */
#pragma warning disable
internal sealed class SeriesRecord : RawPayloadRecord
{
	public SeriesRecord(BinaryRecordReader file) : base(file)
	{
	}

	public override int GetRecordId()
	{
		return 662;
	}
}
