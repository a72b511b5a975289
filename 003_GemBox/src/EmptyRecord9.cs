/// <summary>
/// Record with identifier 138 that carries no payload: both constructors ignore their input and
/// ProcessRecord writes nothing.
/// </summary>
internal sealed class EmptyRecord9 : RecordBase4
{
	public EmptyRecord9(BinaryRecordReader reader)
	{
	}

	public EmptyRecord9()
	{
	}

	public override int GetRecordId()
	{
		return 138;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
	}
}
