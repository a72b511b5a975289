/*
 * Tracks the smallest boolean (as 1 or 0) or numeric value pushed, while Count tallies every
 * non-empty item, text included; Merge keeps the smaller minimum and adds counts.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	internal sealed class MinimumAggregationFunction : IAggregationFunction
	{
		private uint count;
		/// <summary>
		/// Starts at double.MaxValue, which Value returns when no boolean or number has arrived;
		/// e.g. true then 7 yields 1.
		/// </summary>
		private double minValue = double.MaxValue;

		public object Value => this.minValue;
		public uint Count => this.count;

		public void Push(PivotCacheItem item)
		{
			double tmp;
			PivotCacheValue cv = item.Value;
			if (cv is PivotCacheBooleanValue b)
			{
				if ((tmp = (b.Value ? 1 : 0)) < this.minValue)
					this.minValue = tmp;
			}
			else if (cv is PivotCacheNumericValue n)
			{
				if ((tmp = n.Value) < this.minValue)
					this.minValue = tmp;
			}

			if (!(cv is PivotCacheNoValue))
				this.count++;
		}

		public void Merge(IAggregationFunction aggregationFunction)
		{
			if (!(aggregationFunction is MinimumAggregationFunction mia))
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));

			this.count += mia.count;
			if (mia.minValue < this.minValue)
				this.minValue = mia.minValue;
		}
	}
}
