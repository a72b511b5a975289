/*
 * Finds the value range of a stacked chart. For each category index it sums the positive values
 * and the negative values of all series separately, and it keeps the most negative and the most
 * positive sums.
 */
using System;
using System.Runtime.Versioning;

#nullable enable

internal sealed class StackedValueRangeCalculator : AxisRenderer
{
	internal StackedValueRangeCalculator(ChartContext2 context)
		: base(context)
	{
	}

	protected override void ComputeValueRange(AxisContext axis, out double minimum, out double maximum)
	{
		minimum = double.MaxValue;
		maximum = double.MinValue;
		ChartModel2 model = (ChartModel2)ResolveHost().agvv();
		int pointCount = 0;
		int i;
		foreach (SolverContext item in model.bvuk)
		{
			pointCount = Math.Max(pointCount, item.Config.GetMarkers().capy());
		}
		for (i = 0; i < pointCount; i++)
		{
			// Both sums start at 0, so once any index is processed the range includes zero; with
			// no indices the results stay at double.MaxValue and double.MinValue. For example,
			// values 3, -2 and 4 give sums 7 and -2.
			double positiveSum = 0.0;
			double negativeSum = 0.0;
			foreach (SolverContext item2 in model.bvuk)
			{
				// A series that is too short for this category is skipped; series after it are
				// still summed for that index.
				if (item2.aood.Length <= i)
				{
					continue;
				}
				DataPoint3 point = (DataPoint3)item2.aood[i];
				if (!point.alkd())
				{
					// With an origin override, each value passes through qgp before it is summed,
					// and the final bounds pass through qgo.
					double y = ((!axis.HasOriginOverride()) ? point.alkc() : MathHelper2.qgp(point.alkc(), axis.GetOriginOverride()));
					if (!(y < 0.0))
					{
						positiveSum += y;
					}
					else
					{
						negativeSum += y;
					}
				}
			}
			minimum = Math.Min(negativeSum, minimum);
			maximum = Math.Max(positiveSum, maximum);
		}
		if (!axis.HasOriginOverride())
		{
			return;
		}
		minimum = MathHelper2.qgo(minimum, axis.GetOriginOverride());
		maximum = MathHelper2.qgo(maximum, axis.GetOriginOverride());
	}
}
