/*
 * A ValueBase<double> that reports its kind as DoubleFloat and formats its value with the
 * invariant culture. It also accepts an int in __ne4b571595a759992b48eeed1 when the base type
 * rejects the value.
 */
using System.Globalization;

internal sealed class DoubleValue2 : ValueBase<double>
{
    public DoubleValue2(ArraySourceFactory<double> value)
        : base(value)
    {
    }

    public DoubleValue2(ValueSource2 value)
        : base(value)
    {
    }

    private DoubleValue2(DoubleValue2 value)
        : base((ComparableValue)value)
    {
    }

    public override DataKind GetNumericKind()
    {
        return DataKind.DoubleFloat;
    }

    protected override string FormatValueText()
    {
        // The invariant culture keeps the decimal separator a period, so 1.5 formats as "1.5"
        // under any locale.
        return __nd3bfda5b48ee5c2cd89bf8c2().ToString(CultureInfo.InvariantCulture);
    }

    public override bool __ne4b571595a759992b48eeed1(object value)
    {
        if (base.__ne4b571595a759992b48eeed1(value))
        {
            return true;
        }

        if (value is int number)
        {
            __n0bd2bb87ba89b3f79a30373a(number);
            return true;
        }

        return false;
    }

    public override IRecordNode CloneValue()
    {
        return new DoubleValue2(this);
    }
}
