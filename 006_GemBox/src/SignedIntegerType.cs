/// <summary>
/// ArrayValue of int that reports DataTypeCode.SignedLong as its schema. CreateCopy builds a new
/// instance through the private constructor, which passes the original to the ArrayValue&lt;int&gt;
/// base.
/// </summary>
internal sealed class SignedIntegerType : ArrayValue<int>
{
    public SignedIntegerType(ByteSource source)
        : base(source)
    {
    }

    private SignedIntegerType(SignedIntegerType other)
        : base((ArrayValue<int>)other)
    {
    }

    // Properties

    [System.Runtime.CompilerServices.SpecialName]
    public override DataTypeCode GetSchema()
    {
        return DataTypeCode.SignedLong;
    }
    
    public override ElementRef CreateCopy()
    {
        return new SignedIntegerType(this);
    }
}
