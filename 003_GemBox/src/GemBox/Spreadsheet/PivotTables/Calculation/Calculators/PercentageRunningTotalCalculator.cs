/*
 * Computes a running total as a fraction of the whole. Over the base field's items in hierarchy
 * order, it sums every value and, separately, the values up to and including the current item,
 * then divides the second sum by the first. For values 10, 20 and 30 with the second item current,
 * the result is 30 / 60 = 0.5.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
    internal class PercentageRunningTotalCalculator : CalculatorBase
    {
        private readonly BaseFieldContext baseFieldContext;

        public PercentageRunningTotalCalculator(PivotTableContext pivotTableContext, PivotField dataField,
            IDimension dataHierarchy, IDimension rowHierarchy, IDimension columnHierarchy)
            : base(dataHierarchy)
        {
            baseFieldContext = new BaseFieldContext(pivotTableContext, dataField, rowHierarchy, columnHierarchy);
        }


        public override object Calculate(RowColumnVector vector)
        {
            var baseFieldPosition = baseFieldContext.GetBaseFieldPosition(vector);
            if (baseFieldPosition == BaseFieldContext.BaseFieldPosition.Outer ||
                baseFieldPosition == BaseFieldContext.BaseFieldPosition.Unknown)
            {
                return null;
            }

            var currentItem = baseFieldContext.GetCurrentBaseFieldPivotCacheItem(vector);
            // afterCurrent flips only after the current item's value has been added, so that value
            // is part of rangeSum.
            bool afterCurrent = false;
            double rangeSum = 0;
            double columnSum = 0;
            foreach (var item in baseFieldContext.GetAllPivotCacheItemsForBaseField(vector))
            {
                var vectorForCurrentItem = baseFieldContext.ReplacePivotCacheItemOnBaseFieldPosition(vector, item);
                var value = GetValue(vectorForCurrentItem);
                // Items with no value add nothing to either sum but still count when the loop
                // checks for the current item.
                if (value != null)
                {
                    var doubleValue = Convert.ToDouble(value);
                    columnSum += doubleValue;
                    if (!afterCurrent)
                    {
                        rangeSum += doubleValue;
                    }
                }

                if (item == currentItem)
                {
                    afterCurrent = true;
                }
            }

            // A zero sum gives 0 instead of dividing by zero. If the current item is never
            // matched, rangeSum equals columnSum and a nonzero sum gives 1.
            return columnSum == 0 ? 0 : rangeSum / columnSum;
        }
    }
}
