/// <summary>
/// A record read entirely by the base reader constructor and identified by record id 663.
/// </summary>
internal sealed class FixedCodeFunction : RawPayloadRecord
{
    public FixedCodeFunction(BinaryRecordReader reader) : base(reader)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId() => 663;
}
