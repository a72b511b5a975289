/*
 * Pairs a DashStyle2 value with a double weight; both fields are readonly and set only by the
 * constructor.
 */
using System.Diagnostics;

internal struct WeightedValue
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly DashStyle2 Value;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly double Weight;

    public WeightedValue(DashStyle2 value, double weight)
    {
        Value = value;
        Weight = weight;
    }
}
