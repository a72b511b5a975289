/// <summary>
/// Record with id 577 carrying one string: the reading constructor takes it with ReadString, and
/// ProcessRecord writes it back with WriteString.
/// </summary>
internal sealed class TextRecord4 : RecordBase4
{
	private string text;

	public TextRecord4(BinaryRecordReader reader)
	{
		this.SetText(reader.ReadString());
	}

	public TextRecord4()
		: base()
	{
	}

	#region Properties

	public override int GetRecordId()
	{
		return 577;
	}

	public string GetText()
	{
		return this.text;
	}

	public void SetText(string value)
	{
		this.text = value;
	}

	#endregion

	#region Methods

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.WriteString(this.GetText());
	}

	#endregion
}
