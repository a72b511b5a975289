// Record without content.
internal sealed class UnknownRecord3 : RecordBase4
{
	/// <summary>
	/// The reader is not used, since the record has no fields to read.
	/// </summary>
	public UnknownRecord3(BinaryRecordReader reader)
	{
	}

	public UnknownRecord3()
	{
	}

	public override int GetRecordId()
	{
		return 533;
	}

	/// <summary>
	/// Writes no body.
	/// </summary>
	protected override void ProcessRecord(BinaryBitWriter writer)
	{
	}
}
