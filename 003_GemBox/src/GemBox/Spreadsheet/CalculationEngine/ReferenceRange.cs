/*
 * Exposes a rectangular block of worksheet cells as a calculation-engine range, turning each cell
 * into a value with the converter given at construction. Enumeration, GetRow, GetColumn and
 * FirstValue all read through the indexer, so each position is converted at most once per instance
 * and then served from the cache. Cut, CutRow and CutColumn wrap parts of the same cells with the
 * same converter but start a fresh, empty cache. GetExpression yields a cell reference to be
 * evaluated later.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using GemBox.CalculationEngine.Expressions;
using GemBox.CalculationEngine.Ranges;
using GemBox.Spreadsheet.CalculationEngine.Expressions;

namespace GemBox.Spreadsheet.CalculationEngine
{
    internal class ReferenceRange : ISingleRange
    {
        private readonly Func<ExcelCell, object?> cellToValueConverter;
        /// <summary>
        /// Keyed by (row, column) relative to CellRange; entries are never removed, so a cell that
        /// changes after its first read still returns the old value from this instance.
        /// </summary>
        private readonly IDictionary<Tuple<int, int>, object?> cache =
            new Dictionary<Tuple<int, int>, object?>();

        public IEnumerator<object?> GetEnumerator()
        {
            // Rows form the outer loop, so a 2x2 range yields [0,0], [0,1], [1,0], [1,1].
            for (int i = 0; i < RowCount; i++)
            {
                for (int j = 0; j < ColumnCount; j++)
                {
                    yield return this[i, j];
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public CellRange CellRange { get; }

        public ReferenceRange(CellRange range, Func<ExcelCell, object?> cellToValueConverter)
        {
            CellRange = range;
            this.cellToValueConverter = cellToValueConverter;
        }

        public object? FirstValue => this[0, 0];

        public ISingleRange ToSingleRange() => this;

        public object? this[int row, int column]
        {
            get
            {
                if (cache.TryGetValue(Tuple.Create(row, column), out var value))
                    return value;
                
                var cell = CellRange[row, column];
                value = cellToValueConverter(cell);
                cache[Tuple.Create(row, column)] = value;
                return value;
            }
        }

        public int RowCount => CellRange.Height;
        public int ColumnCount => CellRange.Width;
        
        public IEnumerable<object?> GetRow(int index)
        {
            // An index at or past the end yields an empty sequence rather than an error.
            if (index >= RowCount)
                yield break;

            for (int i = 0; i < ColumnCount; i++)
            {
                yield return this[index, i];
            }
        }

        public IEnumerable<object?> GetColumn(int index)
        {
            if (index >= ColumnCount)
                yield break;

            for (int i = 0; i < RowCount; i++)
            {
                yield return this[i, index];
            }
        }

        public ISingleRange Cut(int row, int column)
        {
            return new ReferenceRange(CellRange[row, column].ToRange(), cellToValueConverter);
        }

        public ISingleRange CutRow(int row) =>
            new ReferenceRange(CellRange.GetSubrangeRelative(row, 0, CellRange.Width, 1), cellToValueConverter);
        
        public ISingleRange CutColumn(int column) =>
            new ReferenceRange(CellRange.GetSubrangeRelative(0,column, 1, CellRange.Height), cellToValueConverter);
        
        public Expression GetExpression(int row, int column)
        {
            if (row >= 0 && row < RowCount && column >= 0 && column < ColumnCount)
                return new ReferenceExpression(ExcelReference.FromAbstractRange(
                    CellRange.Parent.Parent, CellRange[row, column]));

            // An out-of-bounds position gets an expression that throws only when it is evaluated,
            // so building the expression itself does not fail.
            return new FuncExpression(() => throw new IndexOutOfRangeException("Index was outside the bounds of the range."));
        }
    }
}
