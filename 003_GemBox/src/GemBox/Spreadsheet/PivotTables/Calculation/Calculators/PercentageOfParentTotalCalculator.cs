/*
 * Divides a cell by its total at the base field's level, which is the vector that keeps dimensions
 * down to the base field and nulls the deeper ones. With rows [Region, City] and Region as the
 * base field, cell [East, Boston] = 40 and parent [East, null] = 160 give 0.25. Cells above the
 * base field, or with no base field on either axis, give null.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
    internal class PercentageOfParentTotalCalculator : CalculatorBase
    {
        private readonly BaseFieldContext baseFieldContext;

        public PercentageOfParentTotalCalculator(PivotTableContext pivotTableContext, PivotField dataField,
            IDimension dataHierarchy, IDimension rowHierarchy, IDimension columnHierarchy)
            : base(dataHierarchy)
        {
            baseFieldContext = new BaseFieldContext(pivotTableContext, dataField, rowHierarchy, columnHierarchy);
        }


        public override object Calculate(RowColumnVector vector)
        {
            var baseFieldPosition = baseFieldContext.GetBaseFieldPosition(vector);
            if (baseFieldPosition == BaseFieldContext.BaseFieldPosition.Outer
                || baseFieldPosition == BaseFieldContext.BaseFieldPosition.Unknown)
            {
                return null;
            }

            var parentVector = baseFieldContext.GetTotalForBaseFieldVector(vector);
            if (parentVector == null)
            {
                return null;
            }

            var value = GetValue(vector);
            if (value == null)
            {
                // An empty cell at the base field's own level shows blank, while an empty deeper
                // cell shows 0.
                return baseFieldPosition == BaseFieldContext.BaseFieldPosition.Exact ? null : 0;
            }

            var parentTotal = GetValue(parentVector);
            return parentTotal == null ? null : Convert.ToDouble(value) / Convert.ToDouble(parentTotal);
        }
    }
}
