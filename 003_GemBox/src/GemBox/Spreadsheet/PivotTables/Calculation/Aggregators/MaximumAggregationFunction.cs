/*
 * Tracks the largest boolean (as 1 or 0) or numeric value pushed, while Count tallies every
 * non-empty item, text included; Merge keeps the larger maximum and adds counts.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	internal sealed class MaximumAggregationFunction : IAggregationFunction
	{
		private uint count;
		/// <summary>
		/// Starts at double.MinValue, which Value returns when no boolean or number has arrived;
		/// e.g. false then -3 yields 0.
		/// </summary>
		private double maxValue = double.MinValue;

		public object Value => this.maxValue;
		public uint Count => this.count;

		public void Push(PivotCacheItem item)
		{
			double tmp;
			PivotCacheValue cv = item.Value;
			if (cv is PivotCacheBooleanValue b)
			{
				if ((tmp = (b.Value ? 1 : 0)) > this.maxValue)
					this.maxValue = tmp;
			}
			else if (cv is PivotCacheNumericValue n)
			{
				if ((tmp = n.Value) > this.maxValue)
					this.maxValue = tmp;
			}

			if (!(cv is PivotCacheNoValue))
				this.count++;
		}

		public void Merge(IAggregationFunction aggregationFunction)
		{
			if (!(aggregationFunction is MaximumAggregationFunction mix))
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));

			this.count += mix.count;
			if (mix.maxValue > this.maxValue)
				this.maxValue = mix.maxValue;
		}
	}
}
