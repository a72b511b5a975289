/// <summary>
/// Record with id 550 holding one string: the parsing constructor reads it with ReadString,
/// ProcessRecord writes it with WriteString, and the parameterless constructor leaves it null.
/// </summary>
internal sealed class TextRecord2 : RecordBase4
{
    private string format;

    public TextRecord2(BinaryRecordReader parser)
    {
        this.SetText(parser.ReadString());
    }

    public TextRecord2()
    {
    }

    public override int GetRecordId()
    {
        return 550;
    }

    public string GetText()
    {
        return this.format;
    }

    public void SetText(string value)
    {
        this.format = value;
    }

    protected override void ProcessRecord(BinaryBitWriter stream)
    {
        stream.WriteString(GetText());
    }
}
