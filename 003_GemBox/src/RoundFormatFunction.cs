/*
 * Rounds a number to a given count of digits, two by default, and returns the result as text. The
 * optional third argument chooses between two pairs of format labels. The overloads and the array
 * form all route to FormatRounded.
 */
using System;
using System.Globalization;

internal sealed class RoundFormatFunction : IFunctionArgs, CalcFunctionBase, IFunctionOverloads, IFunctionArity
{
    public Expression Evaluate(int row, int column, Expression number, Expression digits, Expression noCommas)
    {
        return this.FormatRounded(number, digits, noCommas, row, column);
    }

    public Expression Evaluate(int row, int column, Expression number, Expression digits)
    {
        return this.FormatRounded(number, digits, BooleanOperand.False, row, column);
    }

    public Expression Evaluate(int row, int column, Expression number)
    {
        return this.FormatRounded(number, new NumberValue(2.0), BooleanOperand.False, row, column);
    }

    public Expression Evaluate(Expression[] arguments, int row, int column)
    {
        // One to three arguments fill in the defaults the same way the overloads do; any other
        // count returns ErrorValue.umv.
        switch (arguments.Length)
        {
            case 1:
                return this.FormatRounded(arguments[0], new NumberValue(2.0), BooleanOperand.False, row, column);
            case 2:
                return this.FormatRounded(arguments[0], arguments[1], BooleanOperand.False, row, column);
            case 3:
                return this.FormatRounded(arguments[0], arguments[1], arguments[2], row, column);
            default:
                return ErrorValue.umv;
        }
    }

    private Expression FormatRounded(Expression numberArg, Expression digitsArg, Expression noCommasArg, int row, int column)
    {
        try
        {
            decimal value = (decimal)ValueConverter3.acfg(ValueConverter3.acfb(numberArg, row, column));
            int digits = ValueConverter3.acff(ValueConverter3.acfb(digitsArg, row, column));
            // Only an explicit true selects the first format pair; null or false selects the
            // second pair, which is formatted with the invariant culture.
            bool? noCommas = ValueConverter3.acfj(ValueConverter3.acfb(noCommasArg, row, column), false);
            if (digits < 0)
            {
                // Negative digits round to the left of the decimal point: digits -1 turns 1234.5
                // into 123.45, which rounds to 123 and scales back to 1230.
                value /= (decimal)Math.Pow(10.0, (double)-digits);
                // Midpoints round away from zero, so 12.5 becomes 13.
                value = Math.Round(value, 0, MidpointRounding.AwayFromZero);
                value *= (decimal)Math.Pow(10.0, (double)-digits);
            }
            else
                value = Math.Round(value, digits, MidpointRounding.AwayFromZero);
            // When digits is positive, its value is appended to the chosen label, so digits 3
            // yields the label followed by 3; zero or negative digits use a label without a count.
            return new StringPtg(noCommas.HasValue && noCommas.Value ? value.ToString(digits > 0 ? StringTable.GetLabel(-535600478) + digits : StringTable.GetLabel(-535703713)) : value.ToString(digits > 0 ? StringTable.GetLabel(-535600406) + digits : StringTable.GetLabel(-535693347), CultureInfo.InvariantCulture));
        }
        catch (CodedException ex)
        {
            return ex.Error();
        }
    }
}
