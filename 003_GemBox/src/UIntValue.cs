/// <summary>
/// A RationalBase&lt;uint&gt; that reports DataKind.Long as its data type; Clone goes through the
/// private copy constructor, which passes this instance to the base copy constructor.
/// </summary>
internal sealed class UIntValue : RationalBase<uint>
{
    public UIntValue(ArraySourceFactory<uint[]> source)
        : base(source)
    {
    }

    public UIntValue(ValueSource2 source)
        : base(source)
    {
    }

    private UIntValue(UIntValue other)
        : base(other)
    {
    }

    /// <summary>
    /// Gets the data type.
    /// </summary>
    public override DataKind GetDataType()
    {
        return DataKind.Long;
    }

    public override IRecordNode Clone()
    {
        return new UIntValue(this);
    }
}
