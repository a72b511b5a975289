/*
 * Computes cell × grand total / (row total × column total), so 10 × 100 / (20 × 25) = 2. An empty
 * cell gives 0 and any missing total gives null.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal class IndexCalculator : CalculatorBase
	{
		public IndexCalculator(IDimension dataHierarchy)
			: base(dataHierarchy) { }

		public override object Calculate(RowColumnVector vector)
		{
			var value = GetValue(vector);
			if (value == null)
			{
				return 0;
			}

			var totalTotal = GetValue(new RowColumnVector(vector.RowVector.ToTotal(), vector.ColumnVector.ToTotal()));
			// rowTotal keeps the row and totals the columns; columnTotal does the reverse.
			var rowTotal = GetValue(new RowColumnVector(vector.RowVector, vector.ColumnVector.ToTotal()));
			var columnTotal = GetValue(new RowColumnVector(vector.RowVector.ToTotal(), vector.ColumnVector));

			if (totalTotal == null || rowTotal == null || columnTotal == null)
			{
				return null;
			}

			return Convert.ToDouble(value) * Convert.ToDouble(totalTotal) / (Convert.ToDouble(rowTotal) * Convert.ToDouble(columnTotal));
		}
	}
}
