/*
 * Applies a per-cell function across one or more ranges, stretching them to a common size. Each
 * range is converted to a single range, and the result grid takes the largest row count and the
 * largest column count. Each cell gets a FuncExpression that calls the transform on the operands
 * found at the same position in every range. A range of length 1 in a dimension is reused for
 * every index, and any other shorter range marks the cell as mismatched. A 1x1 result that already
 * holds a range is returned as that range.
 */
using GemBox.CalculationEngine.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.CalculationEngine.Ranges
{
    internal class RangeCalculator
    {
        /// <summary>
        /// The one-range and two-range overloads adapt their transform to the list form, and
        /// operands arrive in the order the ranges are passed.
        /// </summary>
        public static IRange Map(IRange range, Func<Expression, object> transform)
        {
            return Map(new[] { range }, (objects) => transform(objects[0]));
        }

        public static IRange Map(IRange range1, IRange range2, Func<Expression, Expression, object> transform)
        {
            return Map(new[] { range1, range2 }, (objects) => transform(objects[0], objects[1]));
        }

        public static IRange Map(IList<IRange> ranges, Func<IList<Expression>, object> transform)
        {
            List<ISingleRange> singleRanges = ranges.Select(range => range.ToSingleRange()).ToList();
            // Max throws on an empty ranges list. Example: a 1x3 range and a 3x1 range give a 3x3
            // result, each input repeated along its length-1 side.
            int maxRowCount = singleRanges.Max(range => range.RowCount);
            int maxColumnCount = singleRanges.Max(range => range.ColumnCount);

            var result = new object[maxRowCount, maxColumnCount];

            for (int row = 0; row < result.GetLength(0); row++)
            {
                for (int column = 0; column < result.GetLength(1); column++)
                {
                    // A fresh list is made per cell because each cell's lambda captures its own
                    // operands.
                    var operands = new List<Expression>();
                    bool isMisMatched = false;

                    foreach (ISingleRange singleRange in singleRanges)
                    {
                        int? rowIndex = GetOperandIndex(row, singleRange.RowCount);
                        int? columnIndex = GetOperandIndex(column, singleRange.ColumnCount);

                        if (rowIndex == null || columnIndex == null)
                        {
                            isMisMatched = true;
                            break;
                        }

                        Expression operand = singleRange.GetExpression(rowIndex.Value, columnIndex.Value);
                        operands.Add(operand);
                    }

                    // The throw sits inside the lambda, so Map itself completes and the mismatch
                    // surfaces only when that cell's function runs.
                    var expression = isMisMatched
                        ? new FuncExpression(() =>
                        {
                            throw new RangeMismatchException("The sizes of ranges don't match");
                        })
                        : new FuncExpression(() => transform(operands));

                    result[row, column] = expression;
                }
            }

            if (TryGetFirstValueAsRange(result, out var innerRange))
            {
                //Function can evaluate to range - in that case we must return that range.
                return innerRange;
            }

            return new SimpleRange(result);
        }

        private static bool TryGetFirstValueAsRange(object[,] result, out IRange range)
        {
            range = null;

            // Only a 1x1 result can be unwrapped; larger grids stay in a SimpleRange.
            if (result.GetLength(0) != 1 || result.GetLength(1) != 1)
            {
                return false;
            }

            if (result[0, 0] is IRange innerRange)
            {
                range = innerRange;
                return true;
            }

            if (result[0, 0] is ILiteralExpression literalExpression)
            {
                // Any exception while reading Value is swallowed, and the cell is then returned
                // inside a SimpleRange.
                try
                {
                    if (literalExpression.Value is IRange valueRange)
                    {
                        range = valueRange;
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }

            return false;
        }

        /// <summary>
        /// With length 3, index 2 maps to 2; with length 1, any index maps to 0; with length 2,
        /// index 2 gives null, which Map treats as a mismatch.
        /// </summary>
        private static int? GetOperandIndex(int expectedIndex, int length)
        {
            if (expectedIndex < length) return expectedIndex;
            if (length == 1) return 0; // treat single-item range as constant

            return default;
        }
    }
}
