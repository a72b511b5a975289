/*
 * Fluent builder that gathers a vector's item dimensions, labels, data field, aggregation
 * factories and display flags, then creates a Vector padded to a fixed depth. Dimensions can be
 * added at the end or at the front, while labels can only be prepended. Each setter returns the
 * builder so calls can be chained.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet.PivotTables.Calculation.Aggregators;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
	internal class VectorBuilder
	{
		private List<PivotCacheItem> dimensions = new List<PivotCacheItem>();
		private List<VectorLabel> labels = new List<VectorLabel>();
		private IAggregationFunctionFactory dataAggregationFunction;
		private IAggregationFunctionFactory subtotalsAggregationFunction;
		private PivotField dataField;
		/// <summary>
		/// Data and labels are shown unless a caller turns them off, and there is no page break by
		/// default.
		/// </summary>
		private bool showData = true;
		private bool showLabel = true;
		private bool pageBreakAfter;

		public VectorBuilder PrependDimension(PivotCacheItem item)
		{
			dimensions.Insert(0, item);
			return this;
		}

		public VectorBuilder PrependLabel(VectorLabel label)
		{
			labels.Insert(0, label);
			return this;
		}

		public VectorBuilder SetDataAggregation(IAggregationFunctionFactory aggregationFunctionFactory)
		{
			dataAggregationFunction = aggregationFunctionFactory;
			return this;
		}

		public VectorBuilder SetSubtotalsAggregation(IAggregationFunctionFactory aggregationFunctionFactory)
		{
			subtotalsAggregationFunction = aggregationFunctionFactory;
			return this;
		}

		public VectorBuilder SetDataField(PivotField field)
		{
			dataField = field;
			return this;
		}

		public VectorBuilder AddDimension(PivotCacheItem dimension)
		{
			dimensions.Add(dimension);
			return this;
		}

		public VectorBuilder SetShowData(bool showData)
		{
			this.showData = showData;
			return this;
		}

		public VectorBuilder SetShowLabel(bool showLabel)
		{
			this.showLabel = showLabel;
			return this;
		}

		public VectorBuilder SetPageBreakAfter(bool pageBreakAfter)
		{
			this.pageBreakAfter = pageBreakAfter;
			return this;
		}

		public Vector Create(int totalDepth)
		{
			// Copying keeps the padding out of the builder's own list, so Create can be called
			// again with another depth.
			var newDimensions = new List<PivotCacheItem>(dimensions);
			// Missing trailing levels are filled with null up to totalDepth, so [East] at depth 3
			// becomes [East, null, null]. A list already longer than totalDepth is left as is.
			while (newDimensions.Count < totalDepth)
			{
				newDimensions.Add(null);
			}

			return new Vector(newDimensions, labels, dataField, dataAggregationFunction, subtotalsAggregationFunction, showData, showLabel, pageBreakAfter);
		}
	}
}
