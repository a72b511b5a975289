/// <summary>
/// Returns the argument chosen by the first argument's 1-based value: for the arguments (2, a, b),
/// an index of 2 gives b. Fewer than two arguments, or an index outside 1 to Length-1, gives
/// ErrorValue.umv. A blank result becomes BlankCellValue.bolx, and a CodedException is returned as
/// its error.
/// </summary>
internal sealed class IndexedArgumentFunction : CalcFunctionBase {
    public IndexedArgumentFunction() {
    }

    public Expression Evaluate(Expression[] arguments, int row, int column) {
        if (arguments.Length < 2) {
            return ErrorValue.umv;
        }
        try {
            int index = GetArgumentIndex(arguments[0], row, column);
            if (index < 1 || index >= arguments.Length) {
                return ErrorValue.umv;
            }
            Expression result = ValueConverter3.acfb(arguments[index], row, column);
            if (result == BlankValue.cgbg) {
                return BlankCellValue.bolx;
            }
            return result;
        }
        catch (CodedException ex) {
            return ex.Error();
        }
    }

    public static int GetArgumentIndex(Expression argument, int row, int column) {
        return ValueConverter3.acff(ValueConverter3.acfb(argument, row, column));
    }
}
