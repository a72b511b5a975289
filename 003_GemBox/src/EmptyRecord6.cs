/// <summary>
/// Record with id 395 that has no payload: the reading constructor consumes nothing and
/// ProcessRecord writes nothing.
/// </summary>
internal sealed class EmptyRecord6 : RecordBase4
{
	public EmptyRecord6(BinaryRecordReader reader)
	{
	}

	public EmptyRecord6()
		: base()
	{
	}

	#region Properties

	public override int GetRecordId()
	{
		return 395;
	}

	#endregion

	#region Methods

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
	}

	#endregion
}
