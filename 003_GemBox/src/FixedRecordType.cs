/// <summary>
/// A raw-payload record whose GetRecordId always returns 0x0025.
/// </summary>
internal sealed class FixedRecordType : RawPayloadRecord
{
    public FixedRecordType(BinaryRecordReader parent) : base(parent)
    {	
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 0x0025;
    }
}
