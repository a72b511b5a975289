/// <summary>
/// A record with id 612 that carries no fields; reading consumes nothing.
/// </summary>
internal sealed class PlaceholderRecord2 : RecordBase4
{
	public PlaceholderRecord2(BinaryRecordReader reader)
	{
	}

	public PlaceholderRecord2()
	{
	}

	public override int GetRecordId()
	{
		return 612;
	}
}
