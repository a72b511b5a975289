/// <summary>
/// Two record types with fixed record identifiers, 364 and 495; only the second hands its reader on
/// to its base class.
/// </summary>
internal sealed class SpecialRecord364 : RecordBase4
{
	public SpecialRecord364(BinaryRecordReader reader)
	{
	}

	public override int GetRecordId()
	{
		return 364;
	}
}

internal sealed class ExtendedRecord3 : RawPayloadRecord
{
	public ExtendedRecord3(BinaryRecordReader reader) : base(reader)
	{
	}

	public override int GetRecordId()
	{
		return 495;
	}
}
