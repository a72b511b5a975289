/*
 * Computes an axis value range for stacked series. At each point index, positive values across all
 * series are summed separately from negative ones, and the range runs from the lowest negative
 * total to the highest positive total. When the axis has an origin override, each value first
 * passes through MathHelper2.qgp with that origin, and the final bounds pass through
 * MathHelper2.qgo.
 */
using System;


internal sealed class ChartRangeCalculator : AxisRenderer2
{
    internal ChartRangeCalculator(ChartContext2 context) : base(context)
    {
    }

    protected override void GetValueRange(AxisContext axisHelper, out double minimum, out double maximum)
    {
        minimum = double.MaxValue;
        maximum = double.MinValue;
        int index1;
        double positiveSum;
        double negativeSum;
        DataPoint3 primitive;
        double value;
        ChartModel2 model = (ChartModel2)this.cwae().agvv();
        int pointCount = 0;
        foreach (SolverContext series in model.bvuk)
            pointCount = Math.Max(pointCount, series.Config.amaq().capy());
        for (index1 = 0; index1 < pointCount; ++index1)
        {
            positiveSum = 0.0;
            negativeSum = 0.0;
            foreach (SolverContext series in model.bvuk)
            {
                // A series that is too short is skipped at this point, and later series still
                // count toward that point's totals.
                if (series.aood.Length <= index1)
                    continue;
                primitive = (DataPoint3)series.aood[index1];
                // Points for which alkd() returns true add nothing to either total.
                if (!primitive.alkd())
                {
                    value = !axisHelper.HasOriginOverride() ? primitive.alkc() : MathHelper2.qgp(primitive.alkc(), axisHelper.GetOriginOverride());
                    if (value < 0.0)
                        negativeSum += value;
                    else
                        positiveSum += value;
                }
            }
            // Each total starts at zero, so whenever a point exists the minimum is at most 0 and
            // the maximum at least 0. For example, series [3, -2] and [4, -1] give totals 7/0 and
            // 0/-3, so the range is -3 to 7. With no points, the bounds stay at double.MaxValue
            // and double.MinValue.
            minimum = Math.Min(negativeSum, minimum);
            maximum = Math.Max(positiveSum, maximum);
        }
        if (!axisHelper.HasOriginOverride())
            return;
        minimum = MathHelper2.qgo(minimum, axisHelper.GetOriginOverride());
        maximum = MathHelper2.qgo(maximum, axisHelper.GetOriginOverride());
    }
}
