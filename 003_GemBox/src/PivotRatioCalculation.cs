/*
 * Computes a pivot value as a ratio to a base value. RankSource classifies the pair and finds its
 * base pair, the inherited reader fetches both values, and the result is their quotient as
 * doubles. Null marks every case with no result.
 */
using System;
using System.Globalization;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotRatioCalculation : CachedValueReader
{
    private readonly RankSource rankSource;

    public PivotRatioCalculation(PivotTableLayout layout, PivotField field, IPivotItemCollection items, IPivotItemCollection baseItems, IPivotItemCollection baseFieldItems) : base(items)
    {
        rankSource = new RankSource(layout, field, baseItems, baseFieldItems);
    }

    public override object ConvertValue(ValuePair pair)
    {
        var position = rankSource.brys(pair);
        switch (position)
        {
            case RankSource.RankPosition.None:
            case RankSource.RankPosition.NotFound:
                return null;
        }
        var basePair = rankSource.bryr(pair);
        if (basePair == null)
        {
            return null;
        }
        var value = bmys(pair);
        if (value == null)
        {
            // A missing value reads as 0, except at the Exact position, where null is returned.
            return position != RankSource.RankPosition.Exact ? (object)0 : null;
        }
        var baseValue = bmys(basePair);
        if (baseValue == null)
        {
            return null;
        }

        // For example, 30 over a base of 120 yields 0.25.
        return Convert.ToDouble(value, CultureInfo.InvariantCulture) / Convert.ToDouble(baseValue, CultureInfo.InvariantCulture);
    }
}
