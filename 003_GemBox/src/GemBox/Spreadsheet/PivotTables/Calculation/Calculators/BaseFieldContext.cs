/*
 * Finds a data field's base field among the pivot table's non-data row and column fields and
 * answers questions about it for a given row/column vector. It reports where the vector's depth
 * stands relative to that field, which cache item sits at its position, which sibling items exist
 * and what the parent total vector is. The constructor fixes both indexes once. Every method
 * checks rows before columns, so a base field found on both axes is handled through the row
 * vector. The rank, running-total and parent-total calculators call GetBaseFieldPosition first and
 * go on to the other methods only for Exact or Inner positions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
    internal class BaseFieldContext
    {
        /// <summary>
        /// Outer means the vector's last non-null dimension comes before the base field, Exact
        /// means it is the base field and Inner means it lies deeper. Unknown means the base field
        /// is on neither axis.
        /// </summary>
        internal enum BaseFieldPosition
        {
            Unknown,
            Outer,
            Exact,
            Inner
        }

        private readonly PivotTableContext pivotTableContext;
        private readonly PivotField dataField;
        private readonly IDimension rowHierarchy;
        private readonly IDimension columnHierarchy;
        /// <summary>
        /// Position of the base field in the non-data row fields, or negative when it is not there;
        /// the column index works the same way.
        /// </summary>
        private readonly int baseFieldRowIndex;
        private readonly int baseFieldColumnIndex;

        private bool IsBaseFieldInRows => baseFieldRowIndex >= 0;
        private bool IsBaseFieldInColumns => baseFieldColumnIndex >= 0;
        public bool HasBaseFieldInformation => IsBaseFieldInColumns || IsBaseFieldInRows;

        public BaseFieldContext(PivotTableContext pivotTableContext, PivotField dataField, 
            IDimension rowHierarchy, IDimension columnHierarchy)
        {
            this.pivotTableContext = pivotTableContext;
            this.dataField = dataField;
            this.rowHierarchy = rowHierarchy;
            this.columnHierarchy = columnHierarchy;

            // IndexOf gives a negative index when the base field is not on that axis, which is
            // what the IsBaseFieldIn properties test.
            baseFieldRowIndex = this.pivotTableContext.NonDataRowFields.IndexOf(this.dataField.BaseField);
            baseFieldColumnIndex = this.pivotTableContext.NonDataColumnFields.IndexOf(this.dataField.BaseField);
        }

        public PivotCacheItem GetCurrentBaseFieldPivotCacheItem(RowColumnVector vector)
        {
            if (IsBaseFieldInRows)
            {
                // A vector shallower than the base field's index has no item for it, so null is
                // returned instead of indexing past the end.
                if (vector.RowVector.Dimensions.Count > baseFieldRowIndex)
                {
                    return vector.RowVector.Dimensions[baseFieldRowIndex];
                }

                return null;
            }

            if (IsBaseFieldInColumns)
            {
                if (vector.ColumnVector.Dimensions.Count > baseFieldColumnIndex)
                {
                    return vector.ColumnVector.Dimensions[baseFieldColumnIndex];
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// If something goes wrong, it retuns null
        /// </summary>
        public RowColumnVector ReplacePivotCacheItemOnBaseFieldPosition(RowColumnVector vector, PivotCacheItem newItem)
        {
            var newRow = vector.RowVector;
            var newColumn = vector.ColumnVector;

            if (baseFieldRowIndex >= 0)
            {
                // If every dimension from the base index on is null, the vector is a total at or
                // above the base field and has no item to swap. GetBaseFieldPosition returns Exact
                // or Inner only when some dimension at or after that index is non-null, so
                // calculators that check it first do not get null here.
                if (newRow.Dimensions.Skip(baseFieldRowIndex).All(dimension => dimension == null))
                {
                    return null;
                }

                newRow = newRow.ReplaceDimension(baseFieldRowIndex, newItem);
            }
            else if (baseFieldColumnIndex >= 0)
            {
                if (newColumn.Dimensions.Skip(baseFieldColumnIndex).All(dimension => dimension == null))
                {
                    return null;
                }

                newColumn = newColumn.ReplaceDimension(baseFieldColumnIndex, newItem);
            }

            // Only one axis is changed and the other vector is reused as is; with the base field
            // on neither axis, the result holds the same row and column vectors.
            return new RowColumnVector(newRow, newColumn);
        }

        public IList<PivotCacheItem> GetAllPivotCacheItemsForBaseField(RowColumnVector vector)
        {
            // Searches the row hierarchy first and falls back to the column one. A match that is
            // not a RowColumnDimension counts as no match and gives an empty list.
            var baseFieldHierarchy = (rowHierarchy.FindDimensionMatchingField(dataField.BaseField, vector.RowVector)
                ?? columnHierarchy.FindDimensionMatchingField(dataField.BaseField, vector.ColumnVector)) as RowColumnDimension;

            if (baseFieldHierarchy == null)
            {
                return new List<PivotCacheItem>();
            }

            // The order of ChildrenItems is the order in which running totals accumulate and ranks
            // are collected.
            var list = baseFieldHierarchy.ChildrenItems.Select(item => item.CacheItem).ToList();
            return list;
        }

        public RowColumnVector GetTotalForBaseFieldVector(RowColumnVector vector)
        {
            if (IsBaseFieldInRows)
            {
                // Keeps dimensions up to and including the base field and sets the deeper ones to
                // null; for row dimensions [East, Boston, Q1] with base index 0 this gives [East,
                // null, null].
                return new RowColumnVector(vector.RowVector.KeepDimensionsOtherToTotal(baseFieldRowIndex + 1),
                    vector.ColumnVector);
            }

            if (IsBaseFieldInColumns)
            {
                return new RowColumnVector(vector.RowVector,
                    vector.ColumnVector.KeepDimensionsOtherToTotal(baseFieldColumnIndex + 1));
            }

            // Null when the base field is on neither axis.
            return null;
        }

        #nullable enable
        public BaseFieldPosition GetBaseFieldPosition(RowColumnVector vector)
        {
            if (IsBaseFieldInRows)
            {
                // Index of the last non-null dimension: for [East, Boston, null] it is 3 - 1 - 1 =
                // 1, so a base index of 1 gives Exact, 0 gives Inner and 2 gives Outer. An
                // all-null vector gives -1 and so Outer.
                var lastRowIndex = vector.RowVector.Dimensions.Count - vector.RowVector.Dimensions
                                       .Reverse().TakeWhile(dimension => dimension == null).Count() - 1;
                if (lastRowIndex == baseFieldRowIndex)
                    return BaseFieldPosition.Exact;
                if (lastRowIndex > baseFieldRowIndex)
                    return BaseFieldPosition.Inner;
                return BaseFieldPosition.Outer;
            }

            if (IsBaseFieldInColumns)
            {
                var lastColumnIndex = vector.ColumnVector.Dimensions.Count - vector.ColumnVector.Dimensions
                                          .Reverse().TakeWhile(dimension => dimension == null).Count() - 1;
                if (lastColumnIndex == baseFieldColumnIndex)
                    return BaseFieldPosition.Exact;
                if (lastColumnIndex > baseFieldColumnIndex)
                    return BaseFieldPosition.Inner;
                return BaseFieldPosition.Outer;
            }

            return BaseFieldPosition.Unknown;
        }
        #nullable restore
    }
}
