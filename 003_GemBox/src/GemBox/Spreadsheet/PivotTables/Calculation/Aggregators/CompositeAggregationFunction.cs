/*
 * Fans each pushed item out to a fixed, ordered set of child aggregators and reports their results
 * as one array in the same order. Merging pairs children by index, so both sides must be built
 * with matching lengths and matching child types at each position.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
	internal sealed class CompositeAggregationFunction : IAggregationFunction
	{
		private readonly IAggregationFunction[] aggregationFunctions;
		private uint count;

		public CompositeAggregationFunction(IAggregationFunction[] aggregationFunctions)
		{
			this.aggregationFunctions = aggregationFunctions;
			for (var i = 0; i < aggregationFunctions.Length; i++)
			{
				// The starting count is the largest child Count, since children may already hold
				// items.
				uint c = aggregationFunctions[i].Count;
				if (c > this.count) this.count = c;
			}
		}

		public IAggregationFunction[] AggregationFunctions => this.aggregationFunctions;
		public uint Count => this.count;
		public object Value
		{
			get
			{
				var values = new object[this.aggregationFunctions.Length];
				for (var i = 0; i < values.Length; i++)
					values[i] = aggregationFunctions[i].Value;
				return values;
			}
		}

		public void Push(PivotCacheItem item)
		{
			// Counts every item, NoValue included, before forwarding it to each child.
			this.count++;
			for (var i = 0; i < this.aggregationFunctions.Length; i++)
				this.aggregationFunctions[i].Push(item);
		}

		public void Merge(IAggregationFunction aggregationFunction)
		{
			if (!(aggregationFunction is CompositeAggregationFunction caf)
				|| caf.aggregationFunctions.Length != this.aggregationFunctions.Length)
				throw new ArgumentException("Invalid argument.", nameof(aggregationFunction));
			this.count += caf.count;
			for (var i = 0; i < this.aggregationFunctions.Length; i++)
				this.aggregationFunctions[i].Merge(caf.aggregationFunctions[i]);
		}
	}
}
