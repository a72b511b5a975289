/// <summary>
/// Record with id 636 and no payload: reading consumes nothing and writing emits nothing.
/// </summary>
internal sealed class EmptyRecord5 : RecordBase4
{
	public EmptyRecord5(BinaryRecordReader reader)
	{
	}

	public EmptyRecord5()
	{
	}

	public override int GetRecordId()
	{
		return 636;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
	}
}
