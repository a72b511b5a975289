/// <summary>
/// Record with id 360 holding a numeric code, a label and a description. The reader constructor
/// fills them in that order and ProcessRecord writes them back in the same order.
/// </summary>
internal sealed class HeaderRecord2 : RecordBase4
{
    private ushort code;
    private string label;
    private string description;

    /// <summary>
    /// The read order (bmzi, then bmzo twice) must match the Write and the two WriteString calls in
    /// ProcessRecord, or a written record reads back shifted.
    /// </summary>
    public HeaderRecord2(BinaryRecordReader reader)
    {
        this.SetCode(reader.bmzi());
        this.SetLabel(reader.bmzo());
        this.SetDescription(reader.bmzo());
    }

    public HeaderRecord2()
    {
    }

    public override int GetRecordId()
    {
        return 360;
    }

    public ushort GetCode()
    {
        return this.code;
    }

    public void SetCode(ushort value)
    {
        this.code = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    public string GetDescription()
    {
        return this.description;
    }

    public void SetDescription(string value)
    {
        this.description = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetCode());
        writer.WriteString(this.GetLabel());
        writer.WriteString(this.GetDescription());
    }
}
