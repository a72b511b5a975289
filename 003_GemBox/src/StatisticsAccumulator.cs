/*
 * Accumulates a running product and a count of non-empty worksheet values. Merge combines two
 * accumulators by adding their counts and multiplying their products.
 */
using System;

internal sealed class StatisticsAccumulator : INodeLink
{
    /// <summary>
    /// Starts at 1, so an accumulator without numeric or boolean input reports 1.
    /// </summary>
    private double variance = 1.0;
    private uint count;

    public StatisticsAccumulator()
    {
    }

    public object Variance()
    {
        return variance;
    }

    public uint Count()
    {
        return count;
    }

    public void Add(WorksheetItem item)
    {
        var value = item.GetContext();
        var booleanNode = value as BooleanNode;
        if (booleanNode != null)
        {
            // A false boolean multiplies by 0, which keeps the product at 0 from then on.
            variance *= booleanNode.adsj() ? 1.0 : 0.0;
        }
        else
        {
            var numericValue = value as NumericValue;
            if (numericValue != null)
                variance *= numericValue.GetValue4();
        }

        // Other non-empty values are counted even though they leave the product unchanged.
        if (!(value is EmptyValue))
            count++;
    }

    public void Merge(INodeLink other)
    {
        var accumulator = other as StatisticsAccumulator;
        if (accumulator == null)
            throw new ArgumentException(StringTable.GetLabel(-535045466), StringTable.GetLabel(-535045632));

        count += accumulator.count;
        variance *= accumulator.variance;
    }
}
