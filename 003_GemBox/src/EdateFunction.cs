/*
 * Evaluates a two-argument date shift: the first argument is a date serial number, the second a
 * whole number of months, and the shifted date comes back as a number. GetNumber accepts numbers,
 * blanks (read as 0) and single-cell references holding either. Anything else throws
 * CodedException, which Evaluate turns into an error value; that is the same value returned for a
 * wrong argument count.
 */
#pragma warning disable

internal sealed class EdateFunction : IImageMixer
{
    public static IImageMixer Instance = new EdateFunction();

    internal EdateFunction() {}

    public Expression Evaluate(Expression[] arguments, EvalContext context)
    {
        if (arguments.Length != 2)
        {
            return ErrorValue.umv;
        }
        else
        {
            try
            {
                double startDate = this.GetNumber(arguments[0]);
                // The cast truncates toward zero, so 2.9 months becomes 2 and -1.5 becomes -1.
                int months = (int)this.GetNumber(arguments[1]);
                // Round trip through DateValueHelper: axgb turns the serial into a value that
                // AddMonths shifts, and axga turns the result back into a serial.
                double result = DateValueHelper.axga(DateValueHelper.axgb(startDate).AddMonths(months));
                FormulaFunction.EnsureFinite(result);
                return new NumberValue(result);
            }
            catch (CodedException exception)
            {
                return exception.Error();
            }
        }
    }

    private double GetNumber(Expression argument)
    {
        Expression cellValue;

        if (argument is NumberValue)
        {
            return ((NumberValue)argument).__nc44a2bf926abe932e012c31d();
        }
        else if (argument is BlankCellValue)
        {
            return 0.0;
        }
        else if (argument is ReferenceValue)
        {
            ReferenceValue reference = (ReferenceValue)argument;

            // A reference reporting more than one from __nc8df6b2cdf1e1b25f7cf1a45 is rejected
            // before any cell is read.
            if (reference.__nc8df6b2cdf1e1b25f7cf1a45() > 1)
            {
                throw new CodedException(ErrorValue.umv);
            }

            cellValue = reference.__n6275e2267f48dc208c95dea9(reference.__n288796d7040b67276feb6dcf());

            if (cellValue is NumberValue)
            {
                return ((NumberValue)cellValue).__nc44a2bf926abe932e012c31d();
            }
            else if (cellValue is BlankCellValue)
            {
                return 0.0;
            }
        }

        // Reached for unsupported argument types and for references whose cell holds neither a
        // number nor a blank.
        throw new CodedException(ErrorValue.umv);
    }
}
