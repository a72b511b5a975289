/*
 * Divides a cell by its column total, read by setting every row dimension to null while keeping
 * the column vector, so 30 out of 120 gives 0.25. Empty cells give 0.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal class PercentageOfColumnTotalCalculator : CalculatorBase
	{
		public PercentageOfColumnTotalCalculator(IDimension dataHierarchy)
			: base(dataHierarchy) { }

		public override object Calculate(RowColumnVector vector)
		{
			var value = GetValue(vector);
			if (value == null)
			{
				return 0;
			}

			var columnTotal = GetValue(new RowColumnVector(vector.RowVector.ToTotal(), vector.ColumnVector));

			return columnTotal == null ? null : Convert.ToDouble(value) / Convert.ToDouble(columnTotal);
		}
	}
}
