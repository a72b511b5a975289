/*
 * Adds booleans as 1 or 0 and numbers as they are, while Count tallies every non-empty item, text
 * included, even though text adds nothing; Merge adds both totals and counts from another sum.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	internal sealed class SumAggregationFunction : IAggregationFunction
	{
		private double total;
		private uint count;

		public object Value => this.total;
		public uint Count => this.count;

		public void Push(PivotCacheItem item)
		{
			PivotCacheValue cv = item.Value;
			if (cv is PivotCacheBooleanValue b)
			{
				this.total += b.Value ? 1 : 0;
			}
			else if (cv is PivotCacheNumericValue n)
			{
				this.total += n.Value;
			}

			// E.g. 2, true and a text item give total 3 with count 3.
			if (!(cv is PivotCacheNoValue))
				this.count++;
		}

		public void Merge(IAggregationFunction aggregationFunction)
		{
			if (!(aggregationFunction is SumAggregationFunction saf))
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));
			this.count += saf.count;
			this.total += saf.total;
		}
	}
}
