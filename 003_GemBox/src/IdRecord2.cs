/// <summary>
/// Holds one binary record with id 0x272 whose payload is a single unsigned 32-bit value. The
/// reading constructor reads that value, and ProcessRecord writes it back in the same form.
/// </summary>
internal sealed class IdRecord2 : RecordBase4
{
    #region Fields

    private uint value;

    #endregion


    #region Ctors

    public IdRecord2(BinaryRecordReader context)
    {
        this.SetValue(context.ReadUInt32());
    }


    /// <summary>
    /// The value starts at 0 until SetValue is called.
    /// </summary>
    public IdRecord2()
    {
    }

    #endregion


    #region Getters & Setters

    public override int GetRecordId() { return 0x272; }


    public uint GetValue() { return this.value; }


    public void SetValue(uint value) { this.value = value; }

    #endregion


    #region Override methods

    protected override void ProcessRecord(BinaryBitWriter output)
    {
        #region Necessary serialization

        output.Write(this.GetValue());

        #endregion
    }

    #endregion
}
