/// <summary>
/// Spreadsheet function that picks a column, a row or a single cell out of a range, using 1-based
/// indices. Evaluate dispatches on the number of arguments. With two arguments, one index selects a
/// column of a single-row range or a row of a single-column range. With three, the second argument
/// picks the column and the third the row. Four arguments throw. ToIndex turns each argument into a
/// number: a blank gives 0, which keeps the whole dimension, and a negative number raises a value
/// error. Select reports indices past the end as reference errors, which are caught and returned as
/// error values.
/// </summary>
internal sealed class RangeEvaluator : IFunctionOverloads, CalcFunctionBase, IFunctionArity, IRangeFormatter
{
    public RangeEvaluator() : base() { }

    public Expression Evaluate(int col, int row, Expression arg1, Expression arg2)
    {
        IRange a1 = ToRange(arg1);

        // Height stays 0 unless the range is a single column, so two arguments narrow only one
        // dimension.
        int height = 0;

        try
        {
            int width = ToIndex(arg2, col, row);

            // Example: for a 5-row single-column range and index 3, width 3 becomes height 3 and
            // width 0, so Select returns the third row. A range wider and taller than one cell
            // gives a reference error.
            if (!a1.IsSingleRow())
            {
                if (!a1.IsSingleColumn())
                    return ErrorValue.RefError;

                height = width;
                width = 0;
            }

            return Select(a1, width, height);
        }
        catch (CodedException e)
        {
            return e.Error();
        }
    }

    public Expression Evaluate(int col, int row, Expression arg1, Expression arg2, Expression arg3)
    {
        IRange a1 = ToRange(arg1);

        try
        {
            // The third argument is converted before the second, so if both are invalid, the third
            // argument's error is the one returned.
            int height = ToIndex(arg3, col, row);
            int width = ToIndex(arg2, col, row);

            return Select(a1, width, height);
        }
        catch (CodedException e)
        {
            return e.Error();
        }
    }

    public Expression Format(int col, int row, Expression arg1, Expression arg2, Expression arg3, Expression arg4)
    {
        throw new Exception(StringTable.GetLabel(-535693552));
    }

    /// <summary>
    /// Called before the try blocks. It throws Exception, not CodedException, so an unusable
    /// argument reaches the caller as an exception, not as an error value. A reference value is
    /// narrowed with GetSubMatrix(0, 0, 0, 0).
    /// </summary>
    static IRange ToRange(Expression arg1)
    {
        Expression value = arg1;

        if (value is ReferenceValue m1)
            return m1.GetSubMatrix(0, 0, 0, 0);
        if (value is IRange m2)
            return m2;

        throw new Exception(StringTable.GetLabel(-535693504) + value.GetType().Name + StringTable.GetLabel(-535621368));
    }

    /// <summary>
    /// Only 2, 3 or 4 arguments are handled; any other count gives a value error.
    /// </summary>
    public Expression Evaluate(Expression[] array, int col, int row)
    {
        return array.Length switch
        {
            2 => Evaluate(col, row, array[0], array[1]),
            3 => Evaluate(col, row, array[0], array[1], array[2]),
            4 => Format(col, row, array[0], array[1], array[2], array[3]),
            _ => ErrorValue.ValueError,
        };
    }

    static Expression Select(IRange data, int width, int height)
    {
        IRange result = data;

        // Example: width 2 on a 3-column range selects GetColumnAt(1). Width 4 throws a reference
        // error.
        if (width != 0)
        {
            if (width > data.GetWidth())
                throw new CodedException(ErrorValue.RefError);

            result = result.GetColumnAt(width - 1);
        }

        if (height != 0)
        {
            // Height is checked against the original range's height, not against the column
            // already picked.
            if (height > data.GetHeight())
                throw new CodedException(ErrorValue.RefError);

            result = result.GetRowAt(height - 1);
        }

        return result;
    }

    /// <summary>
    /// A zero col or row counts as omitted. When omitted, the position comes from anchor0 or
    /// anchor1 minus the range's row or sheet count.
    /// </summary>
    static Expression Select(IGridMatrix data, int col, int row, bool refLeft, int anchor0, int anchor1)
    {
        bool isWidthOmitted = col == 0;
        bool isHeightOmitted = row == 0;

        int c;
        int r;

        if (data.IsSingleColumn())
        {
            if (data.IsSingleRow())
            {
                c = isWidthOmitted ? 0 : col - 1;
                r = isHeightOmitted ? 0 : row - 1;
            }
            else if (refLeft)
            {
                c = isWidthOmitted ? 0 : col - 1;
                r = row - 1;
            }
            else
            {
                c = 0;
                r = col - 1;
                isHeightOmitted = isWidthOmitted;
            }
        }
        else if (data.IsSingleRow())
        {
            c = isWidthOmitted
                ? anchor0 - data.GetRowCount()
                : col - 1;

            r = isHeightOmitted
                ? 0
                : isHeightOmitted
            ? 0
            : row - 1;

        }
        else
        {
            // A range with several rows and columns needs refLeft. Without it, a negative col
            // gives a value error and any other col a reference error.
            if (!refLeft)
                throw new CodedException(col < 0
                    ? ErrorValue.ValueError
                    : ErrorValue.RefError);

            c = isWidthOmitted
                ? anchor0 - data.GetRowCount()
                : col - 1;

            r = isHeightOmitted
                ? anchor1 - data.GetSheetCount()
                : row - 1;
        }

        int lastRefRow = data.GetHeight();
        int lastRefCol = data.GetWidth();

        // An explicit index past the end is a reference error. Any other out-of-range position,
        // such as a negative one derived from an anchor, is a value error below.
        if ((!isWidthOmitted && c >= lastRefCol) || (!isHeightOmitted && r >= lastRefRow))
            throw new CodedException(ErrorValue.RefError);

        if (c < 0 || r < 0 || c >= lastRefCol || r >= lastRefRow)
            throw new CodedException(ErrorValue.ValueError);

        return data.GetColumn(c, r);
    }

    static int ToIndex(Expression value, int col, int row)
    {
        var val = ValueConverter3.GetSingleValue(value, col, row);

        // The casts make these reference comparisons against the shared blank instances, so no
        // overloaded equality is used.
        if ((object)val == BlankValue.Instance)
            return 0;

        if ((object)val == BlankCellValue.Instance)
            return 0;

        var num = ValueConverter3.ToInt32(val);

        if (num < 0)
            throw new CodedException(ErrorValue.ValueError);

        return num;
    }
}
