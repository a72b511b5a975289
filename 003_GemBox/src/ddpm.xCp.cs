using System;
using System.Globalization;

/// <summary>
/// Returns the result of the first numeric value, divided by the second numeric value.
/// </summary>
internal sealed class RatioFunction : CachedValueReader
{
    public RatioFunction(IPivotItemCollection location) : base(location)
    {			
    }

    /// <summary>
    /// Divides the value at the path by the value at the same first key with the second part
    /// cleared, which acts as the total. A missing numerator gives 0 and a missing total gives
    /// null.
    /// </summary>
    public override object ConvertValue(ValuePair path)
    {
        object value1 = bmys(path);

        if (value1 == null)
            return 0;

        object value2 = bmys(new ValuePair(path.First(), SequenceExtensions2.ClearAll(path.Second())));

        if (value2 == null)
            return null;

        // Division is in double, so a zero total gives infinity or NaN rather than throwing.
        return Convert.ToDouble(value1, CultureInfo.InvariantCulture) / Convert.ToDouble(value2, CultureInfo.InvariantCulture);
    }
}
