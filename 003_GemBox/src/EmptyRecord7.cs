/// <summary>
/// Record with identifier 604 and no fields: reading consumes nothing and writing adds nothing
/// beyond the base.
/// </summary>
internal sealed class EmptyRecord7 : RecordBase4
{
	public EmptyRecord7(BinaryRecordReader reader)
	{
	}

	public EmptyRecord7()
	{
	}

	public override int GetRecordId()
	{
		return 604;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		base.ProcessRecord(writer);
	}
}
