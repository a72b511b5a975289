/// <summary>
/// A record with id 396 that carries five unsigned 32-bit values. The reading constructor pulls
/// them from the reader in order, one through five, and ProcessRecord writes them back in that same
/// order, so a read followed by a write keeps the layout. Changing the order in only one of the two
/// places breaks the round trip. The parameterless constructor leaves all five at zero for callers
/// to fill through the setters.
/// </summary>
internal sealed class DataBlockHeader : RecordBase4
{
    private uint valueOne;
    private uint valueTwo;
    private uint valueThree;
    private uint valueFour;
    private uint valueFive;
    public DataBlockHeader(BinaryRecordReader reader)
    {
        this.SetValueOne(reader.bmzj());
        this.SetValueTwo(reader.bmzj());
        this.SetValueThree(reader.bmzj());
        this.SetValueFour(reader.bmzj());
        this.SetValueFive(reader.bmzj());
    }
    public DataBlockHeader()
    {
    }
    public override int GetRecordId()
    {
        return 396;
    }
    public uint GetValueOne()
    {
        return this.valueOne;
    }
    public void SetValueOne(uint value)
    {
        this.valueOne = value;
    }
    public uint GetValueTwo()
    {
        return this.valueTwo;
    }
    public void SetValueTwo(uint value)
    {
        this.valueTwo = value;
    }
    public uint GetValueThree()
    {
        return this.valueThree;
    }
    public void SetValueThree(uint value)
    {
        this.valueThree = value;
    }
    public uint GetValueFour()
    {
        return this.valueFour;
    }
    public void SetValueFour(uint value)
    {
        this.valueFour = value;
    }
    public uint GetValueFive()
    {
        return this.valueFive;
    }
    public void SetValueFive(uint value)
    {
        this.valueFive = value;
    }
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetValueOne());
        writer.Write(this.GetValueTwo());
        writer.Write(this.GetValueThree());
        writer.Write(this.GetValueFour());
        writer.Write(this.GetValueFive());
    }
}
