/*
 * Supports lookup-style formula evaluation by wrapping a one-row or one-column range, or a
 * reference, as an IndexList, turning a criterion value into a comparer, and searching the list
 * with it. FindMatch chooses a linear scan or a bisection search from the sorted flag. When
 * nothing is found it throws a CodedException carrying ErrorValue.umz. FindIndex and
 * EvaluateCondition evaluate an argument at a given row and column and convert it into a
 * zero-based index or a boolean, throwing CodedException when it cannot be converted. The nested
 * range classes fix their length once in their constructors, and the criterion classes supply the
 * comparisons through CriterionBase.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class FormulaHelpers
{
    public FormulaHelpers()
    {
    }

    /// <summary>
    /// Creates an enumerator for a worksheet row.
    /// </summary>
    public static IndexList CreateRowRange(
        IRange range, int row)
    {
        return new RowRange((IGridMatrix)range, row);
    }

    /// <summary>
    /// Creates an enumerator for a worksheet column.
    /// </summary>
    public static IndexList CreateColumnRange(
        IRange range, int column)
    {
        return new ColumnRange((IGridMatrix)range, column);
    }

    /// <summary>
    /// Tests the range with __n285b0ee5959b374bb3e080cf first, then __n42fb9d3c48a6a0036702db9f,
    /// and always starts at index 0. When neither test passes it returns null. The helpers it calls
    /// cast to IGridMatrix, so a range that is not one throws InvalidCastException.
    /// </summary>
    public static IndexList? CreateRange(IRange range)
    {
        if (range.__n285b0ee5959b374bb3e080cf())
            return CreateColumnRange(range, 0);
        if (range.__n42fb9d3c48a6a0036702db9f())
            return CreateRowRange(range, 0);
        return null;
    }

    /// <summary>
    /// Creates an enumerator for a range of cells.
    /// </summary>
    public static IndexList CreateRange(ReferenceValue reference)
    {
        return new ArrayRange(reference);
    }

    /// <remarks>
    /// This will always return a value &gt;= <b>0</b>.</remarks>
    public static int FindIndex(
        Expression? expression, int row, int column)
    {
        if (expression == null)
            throw new ArgumentException(StringTable.GetLabel(-535692889));

        // Conversion errors from acfb are rethrown as the alternate coded error, which is also
        // used for text that acfh turns into NaN. A value below 1 gets the default coded error
        // instead.
        Expression value;
        try
        {
            // The column is narrowed to short, so values above 32767 wrap.
            value = ValueConverter3.acfb(expression, row, (short)column);
        }
        catch (CodedException)
        {
            throw CodedException.CreateAlternate();
        }

        if ((value is StringPtg text)
            && double.IsNaN(ValueConverter3.acfh(text.GetName())))
        {
            throw CodedException.CreateAlternate();
        }

        var n = ValueConverter3.acff(value);
        if (n < 1)
            throw CodedException.CreateDefault();

        // Converts the one-based argument to a zero-based index: 1 gives 0 and 3 gives 2.
        return n - 1;
    }

    /// <summary>
    /// A matrix is returned unchanged, and a reference becomes its GetSubMatrix(0, 0, 0, 0).
    /// Anything else, including null, throws the default coded error.
    /// </summary>
    public static IGridMatrix AsRange(
       Expression? expression)
    {
        if (expression is IGridMatrix matrix)
            return matrix;
        if (expression is ReferenceValue reference)
            return reference.GetSubMatrix(0, 0, 0, 0);

        throw CodedException.CreateDefault();
    }

    /// <summary>
    /// A null condition counts as satisfied. After evaluation, a blank is false and a boolean gives
    /// its own value. Non-empty text gives whatever PairMinimum.awdm parses from it, and empty or
    /// unparsed text throws the default coded error. A number is true when non-zero, so 0.5 is true
    /// and 0 is false. Any other type throws a plain Exception naming that type.
    /// </summary>
    public static bool EvaluateCondition(Expression? condition, int row, int column)
    {
        if (condition == null)
            return true;

        condition = ValueConverter3.acfb(condition, row, column);
        if (condition is BlankCellValue)
        {
            return false;
        }

        if (condition is BooleanOperand boolean)
        {
            return boolean.GetValue();
        }

        if (condition is StringPtg text)
        {
            var s = text.GetName();

            if (s.Length == 0)
                throw CodedException.CreateDefault();

            if (PairMinimum.awdm(s) is { } parsed)
            {
                return parsed;
            }

            throw CodedException.CreateDefault();
        }

        if (condition is FloatValue number)
        {
            return (
                number.ToDouble() != 0);
        }

        throw new Exception(StringTable.GetLabel(-535692857) + condition.GetType().Name + StringTable.GetLabel(-535621368));
    }

    public static int FindMatch(
        Expression? criteria, IndexList values, bool sorted)
    {
        // matchOnly is false here, so a sorted string lookup compares text rather than testing its
        // pattern.
        var criterion = CreateCriterion(criteria, sorted, false);

        int n;
        if (sorted)
            n = FindSorted(values, criterion);
        else
            n = FindFirst(criterion, values);

        if (n < 0)
            throw new CodedException(ErrorValue.umz);

        return n;
    }

    /// <summary>
    /// Returns the first index whose result passes aicm(), or -1 when none does, including on an
    /// empty list.
    /// </summary>
    private static int FindFirst(IColorConverter criterion, IndexList values)
    {
        var count = values.GetLength();
        for (int i = 0; i < count; ++i)
        {
            if (criterion.__n89f541677aac8ca176b3c26c(values.GetItem(i)).aicm())
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Bisects with a BisectionRange. When Midpoint returns a negative index the search has ended,
    /// and the low bound is the answer. When the midpoint result passes aick(), FindNextMatch scans
    /// right for another item; if it finds none it has already narrowed the range, so the loop
    /// continues. A result passing aicm() is extended right by FindLastMatch to the last
    /// consecutive passing item. Any other result narrows the range through SetBound with aicl().
    /// </summary>
    private static int FindSorted(
        IndexList values, IColorConverter criterion)
    {
        var range = new BisectionRange(values.GetLength());

        while (true)
        {
            var j = range.Midpoint();
            if (j < 0)
                return range.GetLow();

            var result = criterion.__n89f541677aac8ca176b3c26c(values.GetItem(j));

            if (result.aick())
            {
                var next = FindNextMatch(criterion, values, range, j);
                if (next < 0)
                {
                    // FindNextMatch has already moved a bound, so the next Midpoint is taken from
                    // the narrower range.
                    continue;
                }

                j = next;
                result = criterion.__n89f541677aac8ca176b3c26c(values.GetItem(j));
            }

            if (result.aicm())
            {
                return FindLastMatch(criterion, values, j, range.GetHigh());
            }

            range.SetBound(j, result.aicl());
        }
    }

    /// <summary>
    /// Walks right from start + 1 while results pass aick(). Reaching the high bound, or a result
    /// passing aicl() at the last index before it, sets the bound at start and returns -1. A result
    /// passing aicm() returns its index. Any other result sets the bound at that index and returns
    /// -1. Example: start 3, high 6; if items 4 and 5 both pass aick(), e reaches 6 and the bound
    /// is set at 3.
    /// </summary>
    private static int FindNextMatch(
        IColorConverter criterion, IndexList values, BisectionRange range, int start)
    {
        // Check remaining elements (to the right)...
        int e = start;

        var count = range.GetHigh();
        CriterionResult compareResults;
        do
        {
            e += 1;

            if (e == count)
            {
                range.SetBound(start, true);

                return -1;
            }

            compareResults = criterion.__n89f541677aac8ca176b3c26c(values.GetItem(e));

            if (compareResults.aicl()
                && e == (count - 1))
            {
                range.SetBound(start, true);

                return -1;
            }
        } while (compareResults.aick());

        if (compareResults.aicm())
        {
            return e;
        }

        range.SetBound(e, compareResults.aicl());
        return -1;
    }

    /// <summary>
    /// Returns the index just before the first item in (start, end) that fails aicm(), or end - 1
    /// when all pass. With start 2 and end 5, where item 3 passes and item 4 fails, the result is
    /// 3. When start + 1 is already end, the result is start itself.
    /// </summary>
    private static int FindLastMatch(
        IColorConverter criterion, IndexList values, int start, int end)
    {
        int k2 = start + 1;

        for (; k2 < end; k2++)
        {
            if (!criterion.__n89f541677aac8ca176b3c26c(values.GetItem(k2)).aicm())
            {
                return k2 - 1;
            }
        }
        return (end - 1);
    }

    public static IColorConverter CreateCriterion(Expression? criteria, bool sorted, bool matchOnly)
    {
        // Compared by reference with the single blank instance, so a blank criterion is matched as
        // the number NumberValue.bkug.
        if (criteria == BlankCellValue.bolx)
        {
            return new NumberCriterion(NumberValue.bkug);
        }
        if (criteria is StringPtg text)
        {
            return new PatternCriterion(text, sorted, matchOnly);
        }
        if (criteria is NumberValue number)
        {
            return new NumberCriterion(number);
        }
        if (criteria is BooleanOperand boolean)
        {
            return new BoolCriterion(boolean);
        }

        throw new ArgumentException(StringTable.GetLabel(-535692828) + criteria.GetType().Name + StringTable.GetLabel(-535621368));
    }

    /// <summary>
    /// Auxiliary enumerator for row.</summary>
    internal sealed class RowRange : IndexList
    {
        /// <summary>
        /// The constructor rejects the row when IsColumnSet fails for GetRowCount() plus row; the
        /// exception reports GetColumnCount() minus GetRowCount(). The length comes once from
        /// __n8f46ca9a91c880aa6d72f76f. Only the upper index bound is checked in GetItem, and each
        /// item is read with the row fixed and the index as the second argument.
        /// </summary>
        private readonly IGridMatrix matrix;
        private readonly int count;
        private readonly int row;

        public RowRange(IGridMatrix matrix, int row)
        {
            this.row = row;

            var end = matrix.GetRowCount() + row;
            if (!matrix.IsColumnSet(end))
            {
                var size = matrix.GetColumnCount()
                           - matrix.GetRowCount();
                throw new ArgumentException(
                    StringTable.GetLabel(-535700563)
                    + row + StringTable.GetLabel(-535693723) + size + StringTable.GetLabel(-535621368));
            }

            this.matrix = matrix;
            count = matrix.__n8f46ca9a91c880aa6d72f76f();
        }

        public Expression GetItem(int index)
        {
            if (index > (count - 1))
            {
                throw new IndexOutOfRangeException(
                    StringTable.GetLabel(-535692865)
                    + index + StringTable.GetLabel(-535693723) + (count - 1) + StringTable.GetLabel(-535621368));
            }

            return matrix.GetColumn(row, index);
        }

        public int GetLength()
        {
            return count;
        }
    }

    /// <summary>
    /// Auxiliary enumerator for range.
    /// </summary>
    private sealed class ArrayRange : IndexList
    {
        /// <summary>
        /// The length comes once from __nc8df6b2cdf1e1b25f7cf1a45. GetItem shifts the index by
        /// FirstIndex before reading, so with FirstIndex 4 index 2 reads element 6.
        /// </summary>
        private readonly ReferenceValue reference;
        private readonly int count;

        public ArrayRange(ReferenceValue reference)
        {
            count = reference.__nc8df6b2cdf1e1b25f7cf1a45();
            this.reference = reference;
        }

        public Expression GetItem(int index)
        {
            if (index >= count)
            {
                throw new IndexOutOfRangeException(
                    StringTable.GetLabel(-535692865)
                    + index + StringTable.GetLabel(-535693723) + (count - 1) + StringTable.GetLabel(-535621368));
            }

            var j = reference.FirstIndex() + index;
            return reference.__n6275e2267f48dc208c95dea9(j);
        }

        public int GetLength()
        {
            return count;
        }
    }

    /// <summary>
    /// String (wildcard) comparer.
    /// </summary>
    private sealed class PatternCriterion : CriterionBase
    {
        /// <summary>
        /// The regex from PairMinimum.emo.awef may be null. In that case, or in a sorted lookup
        /// that is not matchOnly, Compare falls back to a culture-sensitive, case-insensitive
        /// string.Compare of the pattern against the item text. Otherwise the result is whether the
        /// regex finds any match. Compare casts each item to StringPtg, so non-text items throw
        /// InvalidCastException.
        /// </summary>
        private readonly string pattern;
        private readonly Regex? regex;
        private readonly bool sorted;
        private readonly bool matchOnly;

        public PatternCriterion(StringPtg text, bool sorted, bool matchOnly)
            : base(text)
        {
            pattern = text.GetName();

            regex = PairMinimum.emo.awef(pattern);
            this.sorted = sorted;
            this.matchOnly = matchOnly;
        }

        protected override CriterionResult Compare(
            Expression? value)
        {
            var text = ((StringPtg)value!).GetName();

            if (regex is { } re)
            {
                var check = re.Matches(text).Count > 0;

                if (matchOnly
                    || (!sorted))
                {
                    return CriterionResult.aicj(check);
                }
            }

            return CriterionResult.aicj(
                string.Compare(pattern, text, ignoreCase: true));
        }

        protected override string GetDisplayText()
        {
            return pattern;
        }
    }

    /// <summary>
    /// Numeric comparer.
    /// </summary>
    private sealed class NumberCriterion : CriterionBase
    {
        /// <summary>
        /// Converts the criterion to double once in the constructor. Compare orders the criterion
        /// against the item, so the sign is positive when the criterion is larger. Under
        /// double.CompareTo, NaN sorts below every number and equals another NaN. Non-number items
        /// fail the cast in Compare.
        /// </summary>
        private readonly double number;

        public NumberCriterion(NumberValue value) : base(value)
        {
            number = value.ToDouble();
        }

        protected override CriterionResult Compare(
            Expression? value)
        {
            var other = ((NumberValue)value!);
            return CriterionResult.aicj(number.CompareTo(other.ToDouble()));
        }

        protected override string GetDisplayText()
        {
            // The invariant culture keeps the decimal point fixed, so 2.5 always displays as
            // "2.5".
            return number.ToString(
                provider: System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Auxiliary enumerator for column.</summary>
    internal sealed class ColumnRange : IndexList
    {
        /// <summary>
        /// Mirrors RowRange with the roles swapped. Validation uses GetSheetCount() plus column,
        /// narrowed to short, with IsRowSet, and the length comes from __nc0b8d37c6f2aec5ff772d7c5.
        /// Items are read with the index as the first argument and the column fixed.
        /// </summary>
        private readonly IGridMatrix matrix;
        private readonly int count;
        private readonly int column;

        public ColumnRange(IGridMatrix matrix, int column)
        {
            this.column = column;
            var end = matrix.GetSheetCount() + column;
            if (!matrix.IsRowSet((short)end))
            {
                var size = matrix.GetCellCount()
                           - matrix.GetSheetCount();
                throw new ArgumentException(
                    StringTable.GetLabel(-535700512)
                    + column + StringTable.GetLabel(-535693723) + size + StringTable.GetLabel(-535621368));
            }

            this.matrix = matrix;
            count = this.matrix.__nc0b8d37c6f2aec5ff772d7c5();
        }

        public Expression GetItem(int index)
        {
            if (index > (count - 1))
            {
                throw new IndexOutOfRangeException(
                    StringTable.GetLabel(-535692865)
                    + index + StringTable.GetLabel(-535693723) + (count - 1) + StringTable.GetLabel(-535621368));
            }

            return matrix.GetColumn(index, column);
        }

        public int GetLength()
        {
            return count;
        }
    }
}
