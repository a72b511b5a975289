/// <summary>
/// Record type 656 whose reading is left entirely to RawPayloadRecord's constructor.
/// </summary>
internal sealed class ExtendedTextRecord : RawPayloadRecord
{
	public ExtendedTextRecord(BinaryRecordReader reader)
		: base(reader)
	{
	}

	public override int GetRecordId()
	{
		return 656;
	}
}
