/// <summary>
/// Record with ID 178 and no payload: reading consumes nothing from the source and writing emits no
/// body.
/// </summary>
sealed class StubRecord : RecordBase4
{
    public StubRecord(BinaryRecordReader src)
    {
    }
    public StubRecord()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 178;
    }
    protected override void ProcessRecord(BinaryBitWriter generator)
    {
    }
}
