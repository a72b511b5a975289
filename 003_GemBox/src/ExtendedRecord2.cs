/// <summary>
/// Record with id 594 whose content is handled entirely by RawPayloadRecord's constructor.
/// </summary>
internal sealed class ExtendedRecord2 : RawPayloadRecord
{
    public ExtendedRecord2(BinaryRecordReader reader) : base(reader)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 594;
    }
}
