/// <summary>
/// Record with id 19 that wraps one RecordBody: the reader constructor parses the body, and
/// processing simply forwards the writer to that body's Process.
/// </summary>
internal sealed class ContainerRecord : RecordBase4
{
	private RecordBody child;

	public ContainerRecord(BinaryRecordReader tab)
	{
		SetChild(new RecordBody(tab));
	}

	public ContainerRecord()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordId()
	{
		return 19;
	}

	public RecordBody GetChild()
	{
		return child;
	}

	public void SetChild(RecordBody value)
	{
		child = value;
	}

	protected override void ProcessRecord(BinaryBitWriter lookup)
	{
		GetChild().Process(lookup);
	}
}
