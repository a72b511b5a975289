/*
 * Computes a running total along the base field: for the cell's vector it walks the base field's
 * items in order, substitutes each into the vector, and sums the values it reads until it reaches
 * the cell's own item.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal class RunningTotalCalculator : CalculatorBase
	{
		#region Constructors

		public RunningTotalCalculator(PivotTableContext pivotTableContext, PivotField dataField,
			IDimension dataHierarchy, IDimension rowHierarchy, IDimension columnHierarchy)
			: base(dataHierarchy)
		{
			this.baseFieldContext = new BaseFieldContext(pivotTableContext, dataField, rowHierarchy, columnHierarchy);
		}

		#endregion

		#region Methods

		public override object Calculate(RowColumnVector vector)
		{
			BaseFieldContext.BaseFieldPosition fieldPosition = this.baseFieldContext.GetBaseFieldPosition(vector);
			// Outer and Unknown positions have no running total and yield null.
			if (fieldPosition == BaseFieldContext.BaseFieldPosition.Outer
				|| fieldPosition == BaseFieldContext.BaseFieldPosition.Unknown) return null;

			PivotCacheItem baseFieldItem = this.baseFieldContext.GetCurrentBaseFieldPivotCacheItem(vector);

			double totalValue = 0;

			foreach (PivotCacheItem cacheItem in this.baseFieldContext.GetAllPivotCacheItemsForBaseField(vector))
			{
				RowColumnVector localVector =
					this.baseFieldContext.ReplacePivotCacheItemOnBaseFieldPosition(vector, cacheItem);
				object value = this.GetValue(localVector);
				// Null values are skipped; e.g. values 10, null, 5 for A, B, C give 10 at B and 15
				// at C.
				if (value != null) totalValue += Convert.ToDouble(value);
				// If no item matches, the walk sums every item.
				if (cacheItem == baseFieldItem) break;
			}

			return totalValue;
		}

		#endregion

		#region Fields

		private readonly BaseFieldContext baseFieldContext;

		#endregion

	}
}
