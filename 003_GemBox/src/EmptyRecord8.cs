/// <summary>
/// Record with id 667 and no body: reading consumes nothing and processing writes nothing.
/// </summary>
internal sealed class EmptyRecord8 : RecordBase4
{
	public EmptyRecord8(BinaryRecordReader tab)
	{
	}

	public EmptyRecord8()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordId()
	{
		return 667;
	}

	protected override void ProcessRecord(BinaryBitWriter lookup)
	{
	}
}
