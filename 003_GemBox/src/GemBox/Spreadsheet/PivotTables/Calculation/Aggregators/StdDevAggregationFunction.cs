using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	// Implemented with Knuth's algorithm.

	// It takes each item and computes the standard deviation of the item's value and the values of the preceding items.
	// It uses an unbiased estimation formula (in contrast to StdDevP aggregation function which uses population estimation formula).
	internal sealed class StdDevAggregationFunction : IAggregationFunction
	{
		private uint count;
		private double mean, m2;

		/// <summary>
		/// Fewer than two values give NaN; e.g. values 2 and 4 give m2 = 2 and sqrt(2 / 1) ≈ 1.414.
		/// </summary>
		public object Value => Math.Sqrt(this.count < 2 ? double.NaN : this.m2 / (this.count - 1));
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
			var sf = aggregationFunction as StdDevAggregationFunction;
			if (sf == null)
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));

			// Combines two partial results: the gap between their means adds delta² · n1 · n2 / n
			// to m2.
			double delta = this.mean - sf.mean;
			uint newCnt = this.count + sf.count;
			if (newCnt == 0)
				return;
			// Two empty partials return above, so the division below never sees 0 / 0.
			this.mean = (this.mean * this.count + sf.mean * sf.count) / newCnt;
			// The product of the counts is in uint and can wrap before the cast to double.
			this.m2 += sf.m2 + delta * delta * ((double) (this.count * sf.count) / newCnt);
			this.count = newCnt;
		}
	}
}
