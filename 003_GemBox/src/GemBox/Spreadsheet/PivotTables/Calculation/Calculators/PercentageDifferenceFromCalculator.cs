/*
 * Gives the relative change of the current cell against the base item as a fraction, (current -
 * base) / base, so 120 against 100 gives 0.2.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
    internal class PercentageDifferenceFromCalculator : RelativeToBaseFieldValueCalculator
    {
        public PercentageDifferenceFromCalculator(PivotTableContext pivotTableContext, PivotField dataField,
            IDimension dataHierarchy, IDimension rowHierarchy, IDimension columnHierarchy)
            : base(pivotTableContext, dataField, dataHierarchy, rowHierarchy, columnHierarchy)
        {
        }

        public override object Calculate(RowColumnVector currentVector, RowColumnVector baseVector)
        {
            if (currentVector.Equals(baseVector))
            {
                return null;
            }

            var baseObj = GetValue(baseVector);
            var currentObj = GetValue(currentVector);
            // Null is returned whenever either value is missing, unlike the plain difference
            // calculator, which counts missing values as 0.
            return baseObj == null || currentObj == null ? null 
                : (Convert.ToDouble(currentObj) - Convert.ToDouble(baseObj))/ Convert.ToDouble(baseObj);
        }
    }
}
