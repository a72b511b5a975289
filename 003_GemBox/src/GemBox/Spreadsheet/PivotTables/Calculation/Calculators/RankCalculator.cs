/*
 * Ranks the current cell among the base field's sibling items, with 1 going to the smallest value
 * when ascending or the largest when descending. The current item's value is kept apart and the
 * other values go into a list ordered by the chosen comparer. The rank is one plus the position of
 * the first value the current one does not lose to, so ties share the better rank. Items with no
 * value are left out, and the cell gets null if its own value is missing.
 */
using System;
using System.Collections.Generic;
using GemBox.Collections;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
    internal class RankCalculator : CalculatorBase
    {
        /// <summary>
        /// True ranks smallest first; false ranks largest first.
        /// </summary>
        private readonly bool ascending;
        private readonly BaseFieldContext baseFieldContext;

        public RankCalculator(bool ascending, PivotTableContext pivotTableContext, PivotField dataField,
            IDimension dataHierarchy, IDimension rowHierarchy, IDimension columnHierarchy)
            : base(dataHierarchy)
        {
            this.ascending = ascending;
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

            var pivotCacheItems = baseFieldContext.GetAllPivotCacheItemsForBaseField(vector);
            var currentItem = baseFieldContext.GetCurrentBaseFieldPivotCacheItem(vector);
            // The comparer orders the other values in the same direction as the rank scan below.
            var comparator = ascending ? (IComparer<double>)Comparer<double>.Default : new DescendingComparer<double>();
            var sortedList = new SortedList<double>(pivotCacheItems.Count - 1, comparator);
            double? currentValue = null;
            foreach (var item in pivotCacheItems)
            {
                var vectorForCurrentItem = baseFieldContext.ReplacePivotCacheItemOnBaseFieldPosition(vector, item);
                var value = GetValue(vectorForCurrentItem);
                if (value != null)
                {
                    var doubleValue = Convert.ToDouble(value);
                    if (item == currentItem)
                    {
                        currentValue = doubleValue;
                    }
                    else
                    {
                        sortedList.Add(doubleValue);
                    }
                }
            }

            if (currentValue == null)
            {
                return null;
            }

            // The scan relies on sortedList keeping values in comparer order. Ascending with
            // others [5, 10, 20] and current 10, it stops at index 1 and gives rank 2; descending
            // with [20, 10, 5], it also stops at index 1 and gives rank 2.
            for (int i = 0; i < sortedList.Count; i++)
            {
                if (ascending && currentValue <= sortedList[i]
                    || !ascending && currentValue >= sortedList[i])
                {
                    return i + 1;
                }
            }

            // A current value that loses to every other value takes the last rank; with no other
            // values this is 1.
            return sortedList.Count + 1;
        }

        /// <summary>
        /// Reverses the default ordering by negating its comparison result.
        /// </summary>
        private class DescendingComparer<T> : IComparer<T>
        {
            private IComparer<T> defaultComparer = Comparer<T>.Default;
            public int Compare(T x, T y)
            {
                return -defaultComparer.Compare(x, y);
            }
        }
    }
}
