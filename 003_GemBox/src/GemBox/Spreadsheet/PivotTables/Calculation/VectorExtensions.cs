/*
 * Derives new vectors from an existing one by changing only its dimension list. Labels, data
 * field, aggregations and display flags are passed to the new Vector unchanged, and the source
 * vector's list is not modified. The calculators set dimensions to null with these methods to
 * build the vectors they pass to GetValue when reading totals.
 */
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
	internal static class VectorExtensions
	{
		/// <summary>
		/// Drops the outermost dimension; an empty list stays empty.
		/// </summary>
		public static Vector WithoutFirstDimension(this Vector vector)
		{
			return new Vector(vector.Dimensions.Skip(1).ToList(), vector.Labels, vector.DataField, vector.DataAggregation,
				vector.SubtotalsAggregation, vector.ShowData, vector.ShowLabel, vector.PageBreakAfter);
		}

		/// <summary>
		/// The index must be within the current list, because the List indexer throws otherwise.
		/// </summary>
		public static Vector ReplaceDimension(this Vector vector, int index, PivotCacheItem newItem)
		{
			return new Vector(new List<PivotCacheItem>(vector.Dimensions) { [index] = newItem },
				vector.Labels, vector.DataField, vector.DataAggregation,vector.SubtotalsAggregation,
				vector.ShowData, vector.ShowLabel, vector.PageBreakAfter);
		}

		public static Vector LastDimensionToTotal(this Vector vector)
		{
			// Finds the last non-null dimension and sets it to null; for [A, B, null] that is
			// index 1, giving [A, null, null]. When every dimension is null, the same vector is
			// returned.
			var lastDimensionIndex = vector.Dimensions.Count - 1 - vector.Dimensions.Reverse().TakeWhile(d => d == null).Count();
			return lastDimensionIndex < 0 ? vector : new Vector(new List<PivotCacheItem>(vector.Dimensions) { [lastDimensionIndex] = null },
				vector.Labels, vector.DataField, vector.DataAggregation, vector.SubtotalsAggregation,
				vector.ShowData, vector.ShowLabel, vector.PageBreakAfter);
		}

        public static Vector KeepDimensionsOtherToTotal(this Vector vector, int dimensionCount)
        {
	        // Keeps the first dimensionCount entries and nulls the rest, preserving the length.
	        // [A, B, C] with a count of 1 gives [A, null, null], and a count at or above the
	        // length changes nothing.
	        var newDimensions = vector.Dimensions.Take(dimensionCount).ToList();
	        for (var i = dimensionCount; i < vector.Dimensions.Count; i++)
	        {
		        newDimensions.Add(null);
	        }

	        return new Vector(newDimensions,
		        vector.Labels, vector.DataField, vector.DataAggregation, vector.SubtotalsAggregation,
		        vector.ShowData, vector.ShowLabel, vector.PageBreakAfter);
        }

        public static Vector ToTotal(this Vector vector)
        {
	        // Keeps the same length but sets every dimension to null.
	        return new Vector(vector.Dimensions.Select(d => (PivotCacheItem)null).ToList(),
		        vector.Labels, vector.DataField, vector.DataAggregation, vector.SubtotalsAggregation,
		        vector.ShowData, vector.ShowLabel, vector.PageBreakAfter);
        }
	}
}
