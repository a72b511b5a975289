/*
 * Shared base for the calculators. Subclasses compute from GetValue, which merges a row/column
 * vector into one vector, asks the data hierarchy for its aggregation and memoises the result per
 * vector.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal abstract class CalculatorBase : ICalculator
	{
		private readonly IDimension dataHierarchy;
		private readonly IDictionary<RowColumnVector, object> valueCache = new Dictionary<RowColumnVector, object>();

		public CalculatorBase(IDimension dataHierarchy)
		{
			this.dataHierarchy = dataHierarchy;
		}

		public abstract object Calculate(RowColumnVector vector);

		protected object GetValue(RowColumnVector vector)
		{
			// Cache hits depend on RowColumnVector equality. A null result is cached too, so empty
			// cells are not recomputed.
			if (valueCache.TryGetValue(vector, out var value))
			{
				return value;
			}

			var singleVector = vector.Merge();
			var aggregationFunction = dataHierarchy.GetValue(singleVector, null);
			// An aggregation with no counted values yields null rather than 0, which lets callers
			// tell an empty cell from a zero.
			var result = aggregationFunction.Count == 0 ? null : aggregationFunction.Value;
			valueCache[vector] = result;
			return result;
		}
	}
}
