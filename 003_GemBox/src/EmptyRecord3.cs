/// <summary>
/// A record with id 391 and no content: the reader constructor consumes nothing and ProcessRecord
/// writes nothing.
/// </summary>
internal sealed class EmptyRecord3 : RecordBase4
{
    public EmptyRecord3(BinaryRecordReader reader)
    {
    }

    public EmptyRecord3()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 391;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
    }
}
