/// <summary>
/// Record with id 0x8E and no payload: both constructors read nothing, and ProcessRecord writes
/// nothing.
/// </summary>
internal sealed class EmptyRecord : RecordBase4
{
    #region Constructors

    public EmptyRecord(BinaryRecordReader reader)
    {
    }

    public EmptyRecord()
    {
    }

    #endregion

    public override int GetRecordId() { return 0x8E; }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
    }
}
