/*
 * ArrayValue of uint that reports DataTypeCode.Long as its schema; CreateCopy passes this instance
 * to the base copy constructor through the private constructor.
 */
#nullable disable

internal sealed class UIntSequence : ArrayValue<uint>
{
    #region Constructors

    public UIntSequence(CodeWrapper<uint[]> fieldRecords) : base(fieldRecords)
    {
    }

    public UIntSequence(ByteSource structure) : base(structure)
    {
    }

    private UIntSequence(UIntSequence other) : base(other)
    {
    }

    #endregion

    #region Methods

    [System.Runtime.CompilerServices.SpecialName]
    public override DataTypeCode GetSchema()
        => DataTypeCode.Long;

    public override ElementRef CreateCopy()
        => new UIntSequence(this);

    #endregion
}
