/*
 * Divides a cell by its parent column, found by setting the last non-null column dimension to
 * null, so columns [A, B] are divided by [A, null].
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
    internal class PercentageOfParentColumnCalculator : CalculatorBase
    {
        public PercentageOfParentColumnCalculator(IDimension dataHierarchy)
            : base(dataHierarchy) { }

        public override object Calculate(RowColumnVector vector)
        {
            // With no column dimensions there is no parent to divide by, so the cell counts as its
            // whole total.
            if (vector.ColumnVector.Dimensions.Count == 0)
            {
                return 1;
            }

            var value = GetValue(vector);
            if (value == null)
            {
                return 0;
            }

            var columnTotal = GetValue(new RowColumnVector(vector.RowVector, 
                vector.ColumnVector.LastDimensionToTotal()));

            return columnTotal == null ? null : Convert.ToDouble(value) / Convert.ToDouble(columnTotal);
        }
    }
}
