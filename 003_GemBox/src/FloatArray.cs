/// <summary>
/// A RationalBase&lt;float&gt; that reports DataKind.SingleFloat. Clone copies it through the
/// private constructor, which hands the original to the base copy constructor.
/// </summary>
internal sealed class FloatArray : RationalBase<float>
{
    public FloatArray(ValueSource2 source)
        : base(source)
    {
    }

    private FloatArray(FloatArray other)
        : base(other)
    {
    }

    public override DataKind GetDataType()
    {
        return DataKind.SingleFloat;
    }

    public override IRecordNode Clone()
    {
        return new FloatArray(this);
    }
}
