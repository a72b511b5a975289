using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal class PercentageOfRowTotalCalculator : CalculatorBase
	{
		public PercentageOfRowTotalCalculator(IDimension dataHierarchy)
			: base(dataHierarchy) { }

		public override object Calculate(RowColumnVector vector)
		{
			var value = GetValue(vector);
			if (value == null)
			{
				return 0;
			}

			var rowTotal = GetValue(new RowColumnVector(vector.RowVector, vector.ColumnVector.ToTotal()));

			return rowTotal == null ? null : Convert.ToDouble(value) / Convert.ToDouble(rowTotal);
		}
	}
}
