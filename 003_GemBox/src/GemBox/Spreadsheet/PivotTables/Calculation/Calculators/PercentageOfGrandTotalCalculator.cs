/*
 * Divides a cell by the grand total, read from the vector with both row and column dimensions set
 * to null, so 30 of 600 gives 0.05. Empty cells give 0 and a missing total gives null.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal class PercentageOfGrandTotalCalculator : CalculatorBase
	{
		public PercentageOfGrandTotalCalculator(IDimension dataHierarchy)
			: base(dataHierarchy) { }

		public override object Calculate(RowColumnVector vector)
		{
			var value = GetValue(vector);
			if (value == null)
			{
				return 0;
			}

			var columnTotal = GetValue(new RowColumnVector(vector.RowVector.ToTotal(), vector.ColumnVector.ToTotal()));

			return columnTotal == null ? null : Convert.ToDouble(value) / Convert.ToDouble(columnTotal);
		}
	}
}
