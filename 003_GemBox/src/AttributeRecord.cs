/// <summary>
/// Holds one binary record with id 0x99 made of a flag bit, a 31-bit count, an unsigned 32-bit
/// offset and a name string. The reading constructor and ProcessRecord handle these fields in the
/// same order, so a record written by ProcessRecord reads back through the constructor. The flag
/// and count together fill exactly 32 bits.
/// </summary>
internal sealed class AttributeRecord : RecordBase4
{
    #region Fields

    private bool flag;

    private int count;

    private uint offset;

    private string name;

    #endregion


    #region Ctors

    public AttributeRecord(BinaryRecordReader context)
    {
        // The fields must be read in this order: flag bit, 31 count bits, offset, then name.
        // ProcessRecord writes them in the same order.
        this.SetFlag(context.ReadBit());

        this.SetCount(context.ReadBits(31));

        this.SetOffset(context.ReadUInt32());

        this.SetName(context.ReadString());
    }


    /// <summary>
    /// Starts with an empty name, not null. Flag, count and offset keep their zero defaults.
    /// </summary>
    public AttributeRecord()
    {
        this.SetName(string.Empty);
    }

    #endregion


    #region Getters & Setters

    public override int GetRecordId() { return 0x99; }


    public bool GetFlag() { return this.flag; }


    public void SetFlag(bool value) { this.flag = value; }


    public int GetCount() { return this.count; }


    public void SetCount(int value) { this.count = value; }


    public uint GetOffset() { return this.offset; }


    public void SetOffset(uint value) { this.offset = value; }


    public string GetName() { return this.name; }


    public void SetName(string value) { this.name = value; }

    #endregion


    #region Override methods

    protected override void ProcessRecord(BinaryBitWriter output)
    {
        #region Necessary serialization

        output.WriteBit(this.GetFlag());

        // Only the low 31 bits make up the count, because the flag bit and the count share one
        // 32-bit unit.
        output.WriteBits(this.GetCount(), 31);

        output.Write(this.GetOffset());

        output.WriteString(this.GetName());

        #endregion
    }

    #endregion
}
