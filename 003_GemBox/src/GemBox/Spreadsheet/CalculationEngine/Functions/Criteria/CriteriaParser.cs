/*
 * Turns a criteria argument into an ICriteria. Arrays and evaluation errors give one that never
 * matches, and non-string values give an equality test. Strings are split into a leading
 * comparison operator and a value parsed as number, date, boolean or text. Equality against text
 * with wildcards becomes a wildcard matcher.
 */
using System;
using System.Globalization;
using GemBox.CalculationEngine;
using GemBox.CalculationEngine.Expressions;

namespace GemBox.Spreadsheet.CalculationEngine.Functions.Criteria;

internal static class CriteriaParser
{
    public static ICriteria Parse(Expression expression, ExpressionContext context)
    {
        if (expression.ExpressionType == ExpressionType.Array ||
            expression.ExpressionType == ExpressionType.TwoDimensionalArray)
            return new AlwaysFalseCriteria();

        object value;
        try
        {
            value = expression.EvaluateAsSingleValue(context);
        }
        catch (SpreadsheetCalculationException)
        {
            return new AlwaysFalseCriteria();
        }

        if (value is not string criteria)
            return new BasicCriteria(BinaryOperation.Equal, value);

        // An empty criteria string matches values equal to the empty string.
        if (string.IsNullOrEmpty(criteria))
            return new BasicCriteria(BinaryOperation.Equal, "");

        // A lone > or < is rejected here, which also keeps ParseOperation from reading criteria[1]
        // past the end.
        if (criteria.Length == 1 && (criteria[0] == '>' || criteria[0] == '<'))
            return new AlwaysFalseCriteria();

        // For ">=10" the operator is GreaterOrEqual with length 2 and the value is 10; "abc" has
        // no operator, so the length is 0 and the whole string is the value.
        var operation = ParseOperation(criteria, out var length);
        var criteriaValue = ParseValue(criteria.Substring(length));

        // Only equality criteria use wildcards, so "<>a*" compares against the literal text.
        if (operation == BinaryOperation.Equal &&
            criteriaValue is string s &&
            WildcardStringMatcher.IsWildcardString(s))
        {
            return new WildcardCriteria(s);
        }

        return new BasicCriteria(operation, criteriaValue);
    }

    private static BinaryOperation ParseOperation(string criteria, out int operationLength)
    {
        switch (criteria[0])
        {
            case '=':
                operationLength = 1;
                return BinaryOperation.Equal;
            case '>':
                if (criteria[1] == '=')
                {
                    operationLength = 2;
                    return BinaryOperation.GreaterOrEqual;
                }
                operationLength = 1;
                return BinaryOperation.Greater;
            case '<':
                switch (criteria[1])
                {
                    case '=':
                        operationLength = 2;
                        return BinaryOperation.LessOrEqual;
                    case '>':
                        operationLength = 2;
                        return BinaryOperation.NotEqual;
                    default:
                        operationLength = 1;
                        return BinaryOperation.Less;
                }
            default:
                operationLength = 0;
                return BinaryOperation.Equal;
        }
    }

    private static object ParseValue(string valueCriteria)
    {
        // Numbers are tried before dates, in invariant culture, so "10" becomes the double 10.
        if (double.TryParse(valueCriteria, NumberStyles.Float, CultureInfo.InvariantCulture, out var numeric))
            return numeric;

        if (DateTime.TryParse(valueCriteria, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var dateTime))
            return dateTime;

        // Boolean text must be upper case; "true" stays a string.
        if (valueCriteria == "TRUE")
            return true;

        if (valueCriteria == "FALSE")
            return false;

        return valueCriteria;
    }
}
