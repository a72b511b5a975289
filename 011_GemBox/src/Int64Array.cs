/// <summary>
/// Array node of signed 64-bit values: it reports DataType.SignedLong8 and clones by passing itself
/// to the base copy constructor.
/// </summary>
internal sealed class Int64Array : ArrayBase<long>
{
    public Int64Array(ArrayInput input) : base(input)
    {
    }

    Int64Array(Int64Array source) : base(source)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DataType GetValueType()
    {
        return DataType.SignedLong8;
    }

    public override IValueNode Clone()
    {
        return new Int64Array(this);
    }
}
