/// <summary>
/// Array value of doubles that reports the DoubleFloat schema. CreateCopy goes through the private
/// constructor, which hands the existing instance to the base.
/// </summary>
internal sealed class DoubleSeries : ArrayValue<double>
{
    public DoubleSeries(CodeWrapper<double[]> data) : base(data)
    {
    }

    public DoubleSeries(ByteSource source) : base(source)
    {
    }

    private DoubleSeries(DoubleSeries property) : base(property)
    {
    }

    public override DataTypeCode GetSchema()
    {
        return DataTypeCode.DoubleFloat;
    }

    public override ElementRef CreateCopy()
    {
        return new DoubleSeries(this);
    }
}
