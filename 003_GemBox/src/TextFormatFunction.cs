/*
 * Formula function that turns its first argument into a number and its second into format text,
 * then returns the number formatted as a string expression.
 */
using System;

#pragma warning disable 1591

internal sealed class TextFormatFunction : FormulaFunctionBase
{
    /// <summary>
    /// One static formatter instance is shared by every TextFormatFunction.
    /// </summary>
    public static NumberFormatter sharedFormatter = new NumberFormatter();

    public TextFormatFunction()
    {
    }

    public override Expression Evaluate(int row, int column, Expression value, Expression format)
    {
        double number;
        string formatText;

        try
        {
            number = FunctionBase3.ToDouble(value, row, column);
            formatText = FunctionBase3.FormatText(format, row, column);
        }
        catch (CodedException ex)
        {
            // A conversion failure returns that exception's own error value rather than a generic
            // one.
            return ex.Error();
        }

        try
        {
            return new StringPtg(sharedFormatter.Format(number, -1, formatText));
        }
        catch (Exception)
        {
            // Any exception thrown while formatting becomes the value error.
            return ErrorValue.ValueError;
        }
    }
}
