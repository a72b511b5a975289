/*
 * Subtracts the base item's aggregated value from the current cell's value, treating a missing
 * value on either side as 0; for example, current 15 with an empty base gives 15.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal class DifferenceFromCalculator : RelativeToBaseFieldValueCalculator
	{
		public DifferenceFromCalculator(PivotTableContext pivotTableContext, PivotField dataField, 
			IDimension dataHierarchy, IDimension rowHierarchy, IDimension columnHierarchy)
			: base(pivotTableContext, dataField, dataHierarchy, rowHierarchy, columnHierarchy) { }

		public override object Calculate(RowColumnVector currentVector, RowColumnVector baseVector)
		{
			// The base item's own cell is left blank rather than showing 0.
			if (currentVector.Equals(baseVector))
			{
				return null;
			}

            var baseObj = GetValue(baseVector) ?? (object) 0;
			return Convert.ToDouble(GetValue(currentVector) ?? (object)0) - Convert.ToDouble(baseObj);
		}
	}
}
