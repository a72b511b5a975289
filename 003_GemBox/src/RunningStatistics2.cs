/// <summary>
/// Accumulates a running mean and sum of squared deviations over worksheet item values, using
/// Welford's update in Add and the pairwise combination in Merge.
/// </summary>
internal sealed class RunningStatistics2 : INodeLink
{
    private uint count;

    private double mean;

    private double sumOfSquares;

    public RunningStatistics2()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Variance()
    {
        // Divides by count, the population form; for values 2 and 4, Add leaves mean 3 and
        // sumOfSquares 2, so the result is 2 / 2 = 1.
        return (count < 2) ? double.NaN : (sumOfSquares / count);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint Count()
    {
        return count;
    }

    public void Add(WorksheetItem item)
    {
        double value = double.NaN;
        CalcValue context = item.GetContext();
        // Items whose context is neither a BooleanNode nor a NumericValue leave value as NaN and
        // are not counted; true counts as 1 and false as 0.
        if (!(context is BooleanNode booleanNode))
        {
            if (context is NumericValue numericValue)
            {
                value = numericValue.GetValue4();
            }
        }
        else
        {
            value = (booleanNode.adsj() ? 1 : 0);
        }
        if (!double.IsNaN(value))
        {
            count++;
            double delta = value - mean;
            mean += delta / (double)count;
            sumOfSquares += delta * (value - mean);
        }
    }

    public void Merge(INodeLink link)
    {
        if (!(link is RunningStatistics2 other))
        {
            throw new System.ArgumentException(StringTable.GetLabel(-535045466), StringTable.GetLabel(-535045540));
        }
        if (other.count == 0)
        {
            return;
        }
        double delta = mean - other.mean;
        uint total = count + other.count;
        mean = (mean * count + other.mean * other.count) / total;
        // count * other.count is multiplied as uint before the conversion, so it wraps when the
        // product exceeds uint.MaxValue.
        sumOfSquares += other.sumOfSquares + delta * delta * ((double)(count * other.count) / (double)total);
        count = total;
    }
}
