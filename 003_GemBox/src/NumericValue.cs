/*
 * Wraps a double as a numeric calculation value: GetValueType reports Numeric, GetValueCore boxes
 * the stored double, and ToString formats it with a fixed format label under invariant culture.
 */
using System.Globalization;

#region NumericValue

/// <exclude />
internal sealed class NumericValue : CalcValue
{
    readonly double m_value;

    internal NumericValue(double value)
    {
        m_value = value;
    }

    public static NumericValue Create(double value)
    {
        return new NumericValue(value);
    }

    public override CellValueType2 GetValueType()
    {
        return CellValueType2.Numeric;
    }

    public double GetValue4()
    {
        return m_value;
    }

    protected override object GetValueCore()
    {
        return this.GetValue4();
    }

    public override string ToString()
    {
        return this.GetValue4().ToString(StringTable.GetLabel(-535548702), NumberFormatInfo.InvariantInfo);
    }
}

#endregion
