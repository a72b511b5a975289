/// <summary>
/// Binary record with id 361 carrying one string: the reader constructor reads it with bmzo, the
/// parameterless constructor leaves it null until SetText is called, and ProcessRecord writes it
/// with WriteString.
/// </summary>
internal sealed class TextRecord7 : RecordBase4
{
    private string text;

    public TextRecord7(BinaryRecordReader reader)
    {
        this.SetText(reader.bmzo());
    }

    public TextRecord7()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 361;
    }

    public string GetText()
    {
        return this.text;
    }

    public void SetText(string value)
    {
        this.text = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.WriteString(this.GetText());
    }
}
