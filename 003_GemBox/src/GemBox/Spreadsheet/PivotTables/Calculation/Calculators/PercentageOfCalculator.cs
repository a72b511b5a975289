/*
 * Divides the current cell's value by the base item's value, giving a fraction such as 50 / 200 =
 * 0.25, or null if either value is missing. With no equality check, the base item's own cell comes
 * out as 1 for a nonzero value.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
    internal class PercentageOfCalculator : RelativeToBaseFieldValueCalculator
    {
        public PercentageOfCalculator(PivotTableContext pivotTableContext, PivotField dataField,
            IDimension dataHierarchy, IDimension rowHierarchy, IDimension columnHierarchy)
            : base(pivotTableContext, dataField, dataHierarchy, rowHierarchy, columnHierarchy)
        {
        }

        public override object Calculate(RowColumnVector currentVector, RowColumnVector baseVector)
        {
            var baseObj = GetValue(baseVector);
            var currentObj = GetValue(currentVector);
            return baseObj == null || currentObj == null ? null : Convert.ToDouble(currentObj) / Convert.ToDouble(baseObj);
        }
    }
}
