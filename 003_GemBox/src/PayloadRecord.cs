/// <summary>
/// Binary record with id 148 that carries one CellRangeBounds: the reader constructor parses it,
/// the parameterless constructor leaves it null until SetPayload is called, and ProcessRecord
/// writes it through the payload's own method.
/// </summary>
internal sealed class PayloadRecord : RecordBase4
{
    private CellRangeBounds payload;

    public PayloadRecord(BinaryRecordReader reader)
    {
        this.SetPayload(new CellRangeBounds(reader));
    }

    public PayloadRecord()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 148;
    }

    public CellRangeBounds GetPayload()
    {
        return this.payload;
    }

    public void SetPayload(CellRangeBounds value)
    {
        this.payload = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        this.GetPayload().__n4e5238262bc8b53d95304054(writer);
    }
}
