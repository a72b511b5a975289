/*
 * Accumulates a running mean and sum of squared deviations (Welford's method) over worksheet items
 * holding booleans, counted as 1 or 0, or numbers; all other items are skipped. Merge combines two
 * accumulators so that partial results can be joined.
 */
using System;

#pragma warning disable

internal sealed class RunningStatistic : INodeLink
{
    private uint count = 0;
    private double mean = 0;
    private double sumOfSquares = 0;

    public RunningStatistic() : base()
    {
    }

    // Methods
    [System.Runtime.CompilerServices.SpecialName]
    public object Variance()
    {
        // Returns the square root of the sample variance, or NaN when there are fewer than two
        // values. Values 2 and 4 give a sum of squares of 2 and a result of about 1.414.
        return (count < 2) ? System.Double.NaN : Math.Sqrt(sumOfSquares / (count - 1));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint Count()
    {
        return this.count;
    }

    public void Add(WorksheetItem item)
    {
        double value = System.Double.NaN;
        CalcValue context = item.GetContext();

        if (context is BooleanNode)
        {
            value = ((BooleanNode)context).adsj() ? 1 : 0;
        }
        else if (context is NumericValue)
        {
            value = ((NumericValue)context).GetValue4();
        }

        // NaN marks an item with no usable value, and such items leave the count unchanged.
        if (!double.IsNaN(value))
        {
            this.count++;
            double delta = (value - this.mean);
            this.mean += (delta / this.count);
            // Uses the already updated mean, so adding 4 after 2 adds 2 × 1 = 2.
            this.sumOfSquares += (delta * (value - this.mean));
        }
    }

    public void Merge(INodeLink other)
    {
        RunningStatistic statistic = other as RunningStatistic;

        if (statistic == null)
        {
            // Only another RunningStatistic can be merged.
            throw new System.ArgumentException(StringTable.GetLabel(-535045466), StringTable.GetLabel(-535045573));
        }

        double delta = (this.mean - statistic.mean);
        uint total = (this.count + statistic.count);

        // If both sides are empty, total is zero and there is nothing to merge.
        if (total == 0)
        {
            return;
        }
        // The two halves combine through count-weighted means and a cross term. Counts 2 and 2,
        // means 3 and 7, and sums of squares 2 and 2 give mean 5 and sum 2 + 2 + 16 × 2 × 2 / 4 =
        // 20.
        this.mean = ((this.mean * this.count) + (statistic.mean * statistic.count)) / total;
        this.sumOfSquares += (statistic.sumOfSquares + (((delta * delta) * this.count) * statistic.count) / total);
        this.count = total;
    }
}
