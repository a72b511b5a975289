/// <summary>
/// Record made of an ExtendedHeaderRecord followed by a ushort shared index; the reading
/// constructor and WriteTo handle them in that same order. The parameterless constructor leaves the
/// item unset until SetRecordItem is called.
/// </summary>
internal sealed class RecordValue : RecordBase5
{
	private ExtendedHeaderRecord recordItem = default!;
	private ushort sharedIndex;

	public RecordValue(BinaryRecordReader reader)
	{
		this.SetRecordItem(new ExtendedHeaderRecord(reader));
		this.SetSharedIndex(reader.bmzi());
	}

	public RecordValue() { }

	public ExtendedHeaderRecord GetRecordItem() => this.recordItem;

	public void SetRecordItem(ExtendedHeaderRecord value) => this.recordItem = value;

	public ushort GetSharedIndex() => this.sharedIndex;

	public void SetSharedIndex(ushort value) => this.sharedIndex = value;

	public override void WriteTo(BinaryBitWriter writer)
	{
		this.GetRecordItem().WriteTo(writer);
		writer.Write(this.GetSharedIndex());
	}
}
