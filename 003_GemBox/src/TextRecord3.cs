/// <summary>
/// Record 167 carrying one string: the reading constructor loads it with ReadString, and
/// ProcessRecord writes it back with WriteString.
/// </summary>
internal sealed class TextRecord3 : RecordBase4
{
	private string text;

	public TextRecord3(BinaryRecordReader reader)
	{
		SetText(reader.ReadString());
	}

	public TextRecord3()
	{
	}

	public override int GetRecordId()
	{
		return 167;
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.WriteString(GetText());
	}
}
