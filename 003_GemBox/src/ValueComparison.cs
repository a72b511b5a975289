/*
 * Decides whether a cell value satisfies a comparison criterion such as equal, greater or less.
 * Matches first rejects errors and values whose kind differs under ClassifyValue, then handles the
 * blank-criterion case. It then compares through LiteralValue with the evaluator and maps the
 * signed result to the operator. For Equal it also retries string sides by parsing both as int,
 * double and then DateTime in the evaluator's culture.
 */
using System;
using System.Globalization;
using System.Linq;

internal sealed class ValueComparison : Criterion
{
    private ComparisonOperator comparisonOperator;
    private object criterionValue;
    /// <summary>
    /// When set, an empty-string criterion tests for blank cells instead of being compared as a
    /// value.
    /// </summary>
    private readonly bool matchBlanks;


    public ValueComparison(ComparisonOperator comparisonOperator, object criterionValue, bool matchBlanks)
    {
        this.comparisonOperator = comparisonOperator;
        this.criterionValue = criterionValue;
        this.matchBlanks = matchBlanks;
    }


    public bool Matches(object value, CellEvaluator evaluator)
    {
        if (value is ErrorResult)
        {
            return false;
        }

        // A null cell can satisfy only Equal or NotEqual; Greater, Less and the rest return false
        // at once.
        if (value == null && this.comparisonOperator != ComparisonOperator.Equal && this.comparisonOperator != ComparisonOperator.NotEqual)
        {
            return false;
        }

        // Kinds are computed with parsing enabled only for Equal. For Greater with criterion "12"
        // and value 15, the criterion classifies as String and the value as Number, so the kinds
        // differ and the result is false; only NotEqual turns a kind mismatch into true.
        if (ClassifyValue(this.criterionValue, evaluator.GetCulture(), this.comparisonOperator == ComparisonOperator.Equal) != ClassifyValue(value, evaluator.GetCulture(), this.comparisonOperator == ComparisonOperator.Equal))
        {
            return this.comparisonOperator == ComparisonOperator.NotEqual;
        }

        if (this.matchBlanks)
        {
            string text = this.criterionValue as string;

            // An empty criterion text stands for blank: Equal holds only for a null cell, and
            // NotEqual for any non-null one, including an empty string.
            if (text != null && text == string.Empty)
            {
                switch (this.comparisonOperator)
                {
                    case ComparisonOperator.Equal:
                        return (value == null);

                    case ComparisonOperator.NotEqual:
                        return (value != null);
                }
            }
        }

        int num;

        // A comparison that throws counts as unequal: true for NotEqual, false for every other
        // operator.
        try
        {
            num = new LiteralValue(value).CompareTo(new LiteralValue(this.criterionValue), evaluator);
        }
        catch
        {
            return (this.comparisonOperator == ComparisonOperator.NotEqual);
        }

        switch (this.comparisonOperator)
        {
            case ComparisonOperator.Equal:
                if (num == 0)
                {
                    return true;
                }

                // When the direct comparison fails but one side is text, both sides are parsed in
                // turn as int, double and DateTime, and the first type that both sides parse as
                // decides; criterion "5" and value 5 both convert to int and match.
                if ((this.criterionValue is string || value is string))
                {
                    int criterionInt;
                    bool flag = this.TryConvert(this.criterionValue, evaluator, out criterionInt);
                    int valueInt;
                    bool flag2 = this.TryConvert(value, evaluator, out valueInt);

                    if (flag && flag2)
                    {
                        return criterionInt == valueInt;
                    }

                    double criterionDouble;
                    bool flag3 = this.TryConvert(this.criterionValue, evaluator, out criterionDouble);
                    double valueDouble;
                    bool flag4 = this.TryConvert(value, evaluator, out valueDouble);

                    if (flag3 && flag4)
                    {
                        return criterionDouble == valueDouble;
                    }

                    DateTime criterionDate;
                    bool flag5 = this.TryConvert(this.criterionValue, evaluator, out criterionDate);
                    DateTime valueDate;
                    bool flag6 = this.TryConvert(value, evaluator, out valueDate);

                    if (flag5 && flag6)
                    {
                        return criterionDate == valueDate;
                    }
                }

                // Reached when neither side is a string or no common parse succeeded.
                return false;

            case ComparisonOperator.NotEqual:
                return (num != 0);

            case ComparisonOperator.Greater:
                return (num > 0);

            case ComparisonOperator.GreaterOrEqual:
                return (num >= 0);

            case ComparisonOperator.Less:
                return (num < 0);

            case ComparisonOperator.LessOrEqual:
                return (num <= 0);

            default:
                throw new InvalidOperationException();
        }
    }


    /// <summary>
    /// Accepts a boxed int as it is, or text parsed with NumberStyles.Number in the evaluator's
    /// culture after the final character is dropped when the text ends with the StringTable label;
    /// anything else fails with 0.
    /// </summary>
    private bool TryConvert(object source, CellEvaluator evaluator, out int result)
    {
        if (source is int)
        {
            result = (int)source;

            return true;
        }

        string text = source as string;

        if (text != null)
        {
            if (text.EndsWith(StringTable.GetLabel(-535705217)))
            {
                text = text.Substring(0, text.Length - 1);
            }

            return (int.TryParse(text, NumberStyles.Number, evaluator.GetCulture(), out result));
        }

        result = 0;

        return false;
    }


    /// <summary>
    /// Same rules as the int overload, but only a boxed double is taken directly; a boxed int is
    /// not converted and fails.
    /// </summary>
    private bool TryConvert(object source, CellEvaluator evaluator, out double result)
    {
        if (source is double)
        {
            result = (double)source;

            return true;
        }

        string text = source as string;

        if (text != null)
        {
            if (text.EndsWith(StringTable.GetLabel(-535705217)))
            {
                text = text.Substring(0, text.Length - 1);
            }

            return (double.TryParse(text, NumberStyles.Number, evaluator.GetCulture(), out result));
        }

        result = 0;

        return false;
    }


    /// <summary>
    /// Only a boxed DateTime or text that parses in the culture converts; failure leaves
    /// DateTime.MinValue.
    /// </summary>
    private bool TryConvert(object source, CellEvaluator evaluator, out DateTime result)
    {
        if (source is DateTime)
        {
            result = (DateTime)source;

            return true;
        }

        string text = source as string;

        if (text != null && DateTime.TryParse(text, evaluator.GetCulture(), DateTimeStyles.None, out result))
        {
            return true;
        }

        result = DateTime.MinValue;

        return false;
    }


    /// <summary>
    /// Sorts a value into Null, Number, String, Bool or Object. Boxed numeric types and DateTime
    /// are Number. Text is Null when it is empty after the suffix trim and String when it has no
    /// digit. It is Number only when stripMinus is true and it parses as a double or a date.
    /// </summary>
    public static CriterionValueKind ClassifyValue(object source, CultureInfo cultureInfo, bool stripMinus)
    {
        if (source == null)
        {
            return CriterionValueKind.Null;
        }

        if (source is sbyte || source is byte || source is short || source is ushort || source is int || source is uint || source is long || source is ulong || source is float || source is double || source is decimal || source is DateTime)
        {
            return CriterionValueKind.Number;
        }

        double num;
        string text = source as string;

        if (text != null)
        {
            if (text.EndsWith(StringTable.GetLabel(-535705217)))
            {
                text = text.Substring(0, text.Length - 1);
            }

            if (text.Length == 0)
            {
                return CriterionValueKind.Null;
            }

            if (!text.Any(char.IsDigit))
            {
                return CriterionValueKind.String;
            }

            // With stripMinus false, text with digits such as "3" stays String.
            if (stripMinus && double.TryParse(text, NumberStyles.Number, cultureInfo, out num))
            {
                return CriterionValueKind.Number;
            }

            DateTime dateTime;

            if (stripMinus && DateTime.TryParse(text, cultureInfo, DateTimeStyles.None, out dateTime))
            {
                return CriterionValueKind.Number;
            }

            return CriterionValueKind.String;
        }

        // A char is Number only under stripMinus and when it parses as a number in the culture.
        if (source is char)
        {
            char c = (char)source;

            if (stripMinus && double.TryParse(c.ToString(cultureInfo), NumberStyles.Number, cultureInfo, out num))
            {
                return CriterionValueKind.Number;
            }

            return CriterionValueKind.String;
        }

        if (source is bool)
        {
            return CriterionValueKind.Bool;
        }

        return CriterionValueKind.Object;
    }
}
