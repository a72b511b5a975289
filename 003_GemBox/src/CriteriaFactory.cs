/*
 * Turns a function argument into a Criterion for matching cell values. An array argument, or one
 * whose evaluation throws SpreadsheetCalculationException, gives NoCriterion, and a non-string
 * value is compared for equality. A string is split into a leading comparison operator and an
 * operand. The operand is parsed as a number, date, boolean or text, and text with wildcards under
 * = or <> becomes a TextCriterion.
 */
using System;
using System.Globalization;
using GemBox.Spreadsheet.CalculationEngine;

static class CriteriaFactory
{
    public static Criterion CreateCriterion(Argument argument, DataConverterBase converter)
    {
        // A one- or two-dimensional array argument cannot be used as a single criterion, so it
        // matches nothing specific.
        if (argument.GetValueKind() == CellValueKind2.Array || argument.GetValueKind() == CellValueKind2.TwoDimensionalArray)
        {
            return new NoCriterion();
        }

        object value;
        try
        {
            // Evaluation errors are swallowed and turned into NoCriterion rather than propagated
            // to the calling function.
            value = argument.Evaluate(converter);
        }
        catch (SpreadsheetCalculationException)
        {
            return new NoCriterion();
        }

        var str = value as string;
        if (str == null)
        {
            // A number, boolean or date is used as is, with the flag false; strings parsed below
            // pass true instead.
            return new ValueComparison(ComparisonOperator.Equal, value, false);
        }

        if (string.IsNullOrEmpty(str))
        {
            return new ValueComparison(ComparisonOperator.Equal, string.Empty, false);
        }

        // A lone '<' or '>' gives NoCriterion, which also keeps ParseOperator from reading str[1]
        // past the end of a one-character string.
        if (str.Length == 1)
        {
            if (str[0] == '>' || str[0] == '<')
            {
                return new NoCriterion();
            }
        }

        int index;
        // For ">=10", ParseOperator returns GreaterOrEqual with index 2 and ParseValue("10") gives
        // 10.0. For "abc", it returns Equal with index 0, so the whole string is parsed as the
        // operand.
        var comparison = ParseOperator(str, out index);
        var val = ParseValue(str.Substring(index), converter.GetCulture());
        // Only = and <> with a text operand check for wildcards, so "<>a*" becomes a NotEqual
        // TextCriterion while "<a*" stays a plain comparison.
        if ((comparison == ComparisonOperator.Equal || comparison == ComparisonOperator.NotEqual) && val is string)
        {
            var strVal = (string)val;

            if (WildcardMatcher.HasWildcards(strVal))
            {
                return new TextCriterion(strVal, comparison);
            }
        }

        return new ValueComparison(comparison, val, true);
    }

    /// <summary>
    /// Reports how many leading characters form the operator so the caller can strip them. It needs
    /// at least one character, and at least two when the first is '&lt;' or '&gt;'.
    /// </summary>
    static ComparisonOperator ParseOperator(string str, out int operatorLength)
    {
        switch (str[0])
        {
            case '=':
                operatorLength = 1;
                return ComparisonOperator.Equal;
            case '<':
                switch (str[1])
                {
                    case '=':
                        operatorLength = 2;
                        return ComparisonOperator.LessOrEqual;
                    case '>':
                        operatorLength = 2;
                        return ComparisonOperator.NotEqual;
                    default:
                        operatorLength = 1;
                        return ComparisonOperator.Less;
                }

            case '>':
                if (str[1] == '=')
                {
                    operatorLength = 2;
                    return ComparisonOperator.GreaterOrEqual;
                }
                else
                {
                    operatorLength = 1;
                    return ComparisonOperator.Greater;
                }

            // With no operator prefix, equality is implied and nothing is stripped.
            default:
                operatorLength = 0;
                return ComparisonOperator.Equal;
        }
    }

    /// <summary>
    /// Tries number, then date, then the two boolean labels, and falls back to the raw text, all
    /// using the converter's culture. Because of this order, text that parses as both a number and
    /// a date becomes a number.
    /// </summary>
    static object ParseValue(string str, CultureInfo culture)
    {
        double num;
        if (double.TryParse(str, NumberStyles.Float, culture, out num))
        {
            return num;
        }

        DateTime dt;
        if (DateTime.TryParse(str, culture, DateTimeStyles.AllowWhiteSpaces, out dt))
        {
            return dt;
        }

        if (str == StringTable.GetLabel(-535675958))
        {
            return true;
        }

        if (str == StringTable.GetLabel(-535726731))
        {
            return false;
        }

        return str;
    }
}
