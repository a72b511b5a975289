/// <summary>
/// Record with id 427 made of a CellRangeBounds part followed by a LengthPrefixedBlobs part, read
/// from and written to the stream in that order.
/// </summary>
internal sealed class PairRecord : RecordBase4
{
    private CellRangeBounds firstPart;
    private LengthPrefixedBlobs secondPart;

    public PairRecord(BinaryRecordReader reader)
    {
        this.SetFirstPart(new CellRangeBounds(reader));
        this.SetSecondPart(new LengthPrefixedBlobs(reader));
    }

    public PairRecord()
    {
    }

    public override int GetRecordId()
    {
        return 427;
    }

    public CellRangeBounds GetFirstPart()
    {
        return this.firstPart;
    }

    public void SetFirstPart(CellRangeBounds value)
    {
        this.firstPart = value;
    }

    public LengthPrefixedBlobs GetSecondPart()
    {
        return this.secondPart;
    }

    public void SetSecondPart(LengthPrefixedBlobs value)
    {
        this.secondPart = value;
    }

    /// <summary>
    /// Both parts must be set before writing, which the parameterless constructor does not do.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        this.GetFirstPart().WriteTo(writer);
        this.GetSecondPart().WriteTo(writer);
    }
}
