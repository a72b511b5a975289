/*
 * Formula function taking one argument: it converts the argument to text, matches it against
 * RegexStringFunction.NumberPattern, and returns a string built from the match's leading and sign
 * groups.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class RegexTextFunction : FunctionBase2, IImageMixer
{
    public RegexTextFunction()
    {
    }

    public static IImageMixer Instance = new RegexTextFunction();

    public override Expression Evaluate(int row, int column, Expression argument)
    {
        Match match;
        string result;
        string prefix;
        string leading;
        string sign;
        Expression value;
        try
        {
            value = ValueConverter3.acfb(argument, row, column);
        }
        catch (CodedException ex)
        {
            // A conversion failure yields the error value carried by the exception.
            return ex.Error();
        }
        string textValue = ValueConverter3.acfi(value);
        match = RegexStringFunction.NumberPattern.Match(textValue);
        // A failed or empty match returns ErrorValue.umy.
        bool success = match.Success && !string.IsNullOrEmpty(match.Groups[0].Value);
        result = string.Empty;
        if (success)
        {
            string digits = match.Groups[2].Value;
            bool flag = digits.Length != 0;
            // An empty group 2 gives the text 0.
            if (digits.Length == 0)
                return new StringPtg(Convert.ToString(0));
            if (flag)
            {
                prefix = string.Empty;
                leading = match.Groups[RegexStringFunction.LeadingGroupIndex].Value;
                // The leading group becomes the prefix unless it is empty or equals one fixed
                // label.
                if (leading.Length != 0 && !leading.Equals(StringTable.GetLabel(-535608342)))
                    prefix = leading;
                sign = match.Groups[RegexStringFunction.SignGroupIndex].Value;
                // When no sign is captured, a fixed label follows the prefix instead.
                result = sign.Length == 0 ? prefix + StringTable.GetLabel(-535703666) : prefix + sign;
            }
        }
        else
            return ErrorValue.umy;
        return new StringPtg(result);
    }

    public Expression Evaluate(Expression[] arguments, EvalContext context)
    {
        // Any argument count other than one returns ErrorValue.umv; otherwise the cell position
        // comes from the context.
        if (arguments.Length != 1)
            return ErrorValue.umv;
        return this.Evaluate(context.annb(), context.annc(), arguments[0]);
    }
}
