/// <summary>
/// Record with id 161 that wraps one CellRangeBounds: the reading constructor parses it, and
/// ProcessRecord writes it by delegating to it.
/// </summary>
internal sealed class RecordWrapper : RecordBase4
{
	private CellRangeBounds inner;

	public RecordWrapper(BinaryRecordReader reader)
	{
		SetInner(new CellRangeBounds(reader));
	}

	public RecordWrapper()
	{
	}

	public override int GetRecordId()
	{
		return 161;
	}

	public CellRangeBounds GetInner()
	{
		return inner;
	}

	public void SetInner(CellRangeBounds value)
	{
		inner = value;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		GetInner().Write(writer);
	}
}
