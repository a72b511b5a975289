/// <summary>
/// A record with id 616 and no fields of its own: both constructors do nothing and writing defers
/// wholly to the base record.
/// </summary>
internal sealed class EmptyBiffRecord : RecordBase4
{
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 616;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        base.ProcessRecord(writer);
    }

    public EmptyBiffRecord(BinaryRecordReader reader)
    {
    }

    public EmptyBiffRecord()
    {
    }
}
