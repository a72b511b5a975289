/*
 * Multiplies boolean (1 or 0) and numeric values together and counts every non-empty item, text
 * included; Merge multiplies the two products and adds counts.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	internal sealed class ProductAggregationFunction : IAggregationFunction
	{
		private uint count;
		/// <summary>
		/// Identity start: no numbers yields 1, and 2, 3, false gives 0 since false multiplies by
		/// 0.
		/// </summary>
		private double total = 1;

		public object Value => this.total;
		public uint Count => this.count;

		public void Push(PivotCacheItem item)
		{
			PivotCacheValue cv = item.Value;
			if (cv is PivotCacheBooleanValue b)
			{
				this.total *= b.Value ? 1 : 0;
			}
			else if (cv is PivotCacheNumericValue n)
			{
				this.total *= n.Value;
			}

			if (!(cv is PivotCacheNoValue))
				this.count++;
		}

		public void Merge(IAggregationFunction aggregationFunction)
		{
			if (!(aggregationFunction is ProductAggregationFunction paf))
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));

			this.count += paf.count;
			this.total *= paf.total;
		}
	}
}
