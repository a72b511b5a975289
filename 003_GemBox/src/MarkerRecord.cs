internal sealed class MarkerRecord : RecordBase4
{
	public MarkerRecord(BinaryRecordReader reader)
	{
	}

	public MarkerRecord()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordId()
	{
		return 140;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
	}
}
