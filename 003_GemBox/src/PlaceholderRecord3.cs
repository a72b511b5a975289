/// <summary>
/// Record with id 145 and no content; the reader constructor reads nothing from the reader.
/// </summary>
internal sealed class PlaceholderRecord3 : RecordBase4
{
    public PlaceholderRecord3(BinaryRecordReader reader)
    {
    }

    public PlaceholderRecord3()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 145;
    }
}
