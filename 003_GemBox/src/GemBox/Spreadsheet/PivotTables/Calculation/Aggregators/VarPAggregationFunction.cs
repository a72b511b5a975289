using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	// Implemented with Knuth's algorithm.

	// It takes each item and computes the variance of the item's value and the values of the preceding items.
	// It uses a population estimation formula (in contrast to Variance aggregation function which uses unbiased estimation formula).
	internal sealed class VarPAggregationFunction : IAggregationFunction
	{
		private uint count;
		private double mean, m2;

		/// <summary>
		/// Divides by count; values 2 and 4 give 2 / 2 = 1. Fewer than two values give NaN.
		/// </summary>
		public object Value => this.count < 2 ? double.NaN : this.m2 / this.count;
		public uint Count => this.count;

		public void Push(PivotCacheItem item)
		{
			double v = double.NaN;
			PivotCacheValue cv = item.Value;
			if (cv is PivotCacheBooleanValue b)
				v = b.Value ? 1 : 0;
			else if (cv is PivotCacheNumericValue n)
				v = n.Value;

			if (!double.IsNaN(v))
			{
				this.count++;
				// m2 accumulates squared deviations from the running mean; values 2, 4 give means
				// 2, 3 and m2 0, 2.
				double delta = v - this.mean;
				this.mean += delta / this.count;
				this.m2 += delta * (v - this.mean);
			}
		}

		public void Merge(IAggregationFunction aggregationFunction)
		{
			var vf = aggregationFunction as VarPAggregationFunction;
			if (vf == null)
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));

			// Combines two partial results: the gap between their means adds delta² · n1 · n2 / n
			// to m2.
			double delta = this.mean - vf.mean;
			uint newCnt = this.count + vf.count;
			if (newCnt == 0)
				return;
			// Two empty partials return above, so the division below never sees 0 / 0.
			this.mean = (this.mean * this.count + vf.mean * vf.count) / newCnt;
			// The product of the counts is in uint and can wrap before the cast to double.
			this.m2 += vf.m2 + delta * delta * ((double) (this.count * vf.count) / newCnt);
			this.count = newCnt;
		}
	}
}
