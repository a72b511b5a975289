/*
 * Counts items whose value is anything but PivotCacheNoValue; Value and Count both report that
 * tally, and Merge adds the other counter's tally or throws on a different type.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	internal sealed class CountAggregationFunction : IAggregationFunction
	{
		private uint count;

		public object Value => this.count;
		public uint Count => this.count;

		public void Push(PivotCacheItem item)
		{
			if (!(item.Value is PivotCacheNoValue))
				this.count++;
		}

		public void Merge(IAggregationFunction aggregationFunction)
		{
			var af = aggregationFunction as CountAggregationFunction;
			if (af == null)
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));
			this.count += af.count;
		}
	}
}
