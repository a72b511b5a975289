/// <summary>
/// RationalBase&lt;double&gt; subclass that reports DataKind.DoubleFloat and clones itself through
/// a private constructor passing the source instance to the base constructor.
/// </summary>
internal sealed class DoubleSeries : RationalBase<double>
{
    public DoubleSeries(ArraySourceFactory<double[]> arrayFormula) : base(arrayFormula)
    {
    }

    public DoubleSeries(ValueSource2 formulaValue) : base(formulaValue)
    {
    }

    private DoubleSeries(DoubleSeries source) : base(source)
    {
    }

    public override DataKind GetDataKind()
    {
        return DataKind.DoubleFloat;
    }

    public override IRecordNode Clone()
    {
        return new DoubleSeries(this);
    }
}
