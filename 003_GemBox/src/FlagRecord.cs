/// <summary>
/// Record with id 165 that carries one boolean. It is read as a 32-bit value where only 1 means
/// true, followed by four reserved bytes that are skipped on read and padded on write.
/// </summary>
internal sealed class FlagRecord : RecordBase4
{
    private bool flag;

    public FlagRecord(BinaryRecordReader source) : this()
    {
        SetFlag(source.ReadUInt32() == 1);
        // Reserved4
        source.Skip(4);
    }

    public FlagRecord()
    {
    }

    public override int GetRecordId()
    {
        return 165;
    }

    public bool GetFlag()
    {
        return flag;
    }

    public void SetFlag(bool value)
    {
        flag = value;
    }

    protected override void ProcessRecord(BinaryBitWriter ms)
    {
        ms.Write(GetFlag() ? 1 : 0);
        // Reserved4
        ms.WritePadding(4);
    }
}
