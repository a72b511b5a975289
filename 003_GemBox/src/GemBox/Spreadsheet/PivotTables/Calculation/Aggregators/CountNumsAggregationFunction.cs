/*
 * Tallies items whose value is not empty, text or an error, so booleans, numbers and any other
 * value kind count; Merge adds another tally of the same type and throws otherwise.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	internal sealed class CountNumsAggregationFunction : IAggregationFunction
	{
		private uint count;

		public object Value => this.count;
		public uint Count => this.count;

		public void Push(PivotCacheItem item)
		{
			PivotCacheValue cv = item.Value;
			if (!(cv is PivotCacheNoValue || cv is PivotCacheCharacterValue || cv is PivotCacheErrorValue))
				this.count++;
		}

		public void Merge(IAggregationFunction aggregationFunction)
		{
			var af = aggregationFunction as CountNumsAggregationFunction;
			if (af == null)
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));
			this.count += af.count;
		}
	}
}
