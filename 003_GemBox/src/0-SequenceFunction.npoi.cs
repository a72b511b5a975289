/// <summary>
/// Column-number calculation. With no arguments, it returns the calling cell's column index plus 1.
/// With one argument, it returns GetSheetCount of an IGridMatrix or GetColumnIndex of a
/// ReferenceValue, plus 1; a caller in column index 2 gets 3. Any other argument type, or more
/// arguments, gives ErrorValue.InvalidValue. GetBlock returns columnIndex + 1 and ignores the row.
/// </summary>
internal sealed class SequenceFunction : IBlockProvider, CalcFunctionBase, IFunctionArgs
{
    public SequenceFunction() { }

    public Expression GetBlock(int rowIndex, int columnIndex)
    {
        return new NumberValue((double)(columnIndex + 1));
    }

    public Expression Merge(int rowIndex, int columnIndex, Expression arg0)
    {
        int columnNumber;
        if (arg0 is IGridMatrix v_single)
        {
            columnNumber = v_single.GetSheetCount();
        }
        else
        {
            if (!(arg0 is ReferenceValue v_area))
                return ErrorValue.InvalidValue;

            columnNumber = v_area.GetColumnIndex();
        }

        return new NumberValue((double)(columnNumber + 1));
    }

    public Expression Evaluate(Expression[] args, int srcRowIndex, int srcColumnIndex)
    {
        switch (args.Length)
        {
            case 0:
                return new NumberValue((double)(srcColumnIndex + 1));

            case 1:
                return Merge(srcRowIndex, srcColumnIndex, args[0]);

            default:
                return ErrorValue.InvalidValue;
        }
    }
}
