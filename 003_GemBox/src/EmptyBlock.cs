/// <summary>
/// Record 628 with no payload: reading consumes nothing and writing emits nothing.
/// </summary>
internal sealed class EmptyBlock : RecordBase4
{
	public EmptyBlock(BinaryRecordReader reader)
	{
	}

	public EmptyBlock()
	{
	}

	public override int GetRecordId()
	{
		return 628;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
	}
}
