/*
 * Averages pivot cache values: a boolean adds 1 or 0, a number adds itself, and other value kinds
 * are neither added nor counted.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	internal sealed class AverageAggregationFunction : IAggregationFunction
	{
		private double total;
		private uint count;

		/// <summary>
		/// No counted items gives 0.0; e.g. true, 4 and a text item give 5 / 2 = 2.5.
		/// </summary>
		public object Value => this.count > 0 ? this.total / this.count : 0.0;
		public uint Count => this.count;

		public void Push(PivotCacheItem item)
		{
			PivotCacheValue cv = item.Value;
			if (cv is PivotCacheBooleanValue b)
			{
				this.total += b.Value ? 1 : 0;
				this.count++;
			}
			else if (cv is PivotCacheNumericValue n)
			{
				this.total += n.Value;
				this.count++;
			}
		}

		public void Merge(IAggregationFunction aggregationFunction)
		{
			if (!(aggregationFunction is AverageAggregationFunction af))
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));
			this.count += af.count;
			this.total += af.total;
		}
	}
}
