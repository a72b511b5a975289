/*
 * Divides a cell by its parent row, the row vector with its last non-null dimension set to null,
 * so [East, Boston] is divided by [East, null]. No row dimensions gives 1 and an empty cell gives
 * 0.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal class PercentageOfParentRowCalculator : CalculatorBase
	{
		public PercentageOfParentRowCalculator(IDimension dataHierarchy)
			: base(dataHierarchy) { }

		public override object Calculate(RowColumnVector vector)
		{
            if (vector.RowVector.Dimensions.Count == 0)
            {
                return 1;
            }

            var value = GetValue(vector);
			if (value == null)
			{
				return 0;
			}

			var columnTotal = GetValue(new RowColumnVector(vector.RowVector.LastDimensionToTotal(), vector.ColumnVector));

			return columnTotal == null ? null : Convert.ToDouble(value) / Convert.ToDouble(columnTotal);
		}
	}
}
