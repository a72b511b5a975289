/// <summary>
/// Decides whether a cell satisfies a value-comparison conditional format rule. MatchesCell
/// evaluates the condition's two operands against the cell, then picks a comparer by the type of
/// the first operand: numbers, text, dates, booleans, or a blank operand. Each comparer switches on
/// the condition's operator and first sorts the cell value by kind, so mixed kinds get fixed
/// answers instead of conversions. Numeric comparisons go through the tolerance helpers at the
/// bottom. Prepare does nothing, and the class keeps no state between cells beyond the condition.
/// </summary>
internal sealed class ContainValueEvaluator : RangeCellMatcher
{
    /// <summary>
    /// Supplies the operator, both operand values and the rule from which the anchor data for
    /// formula evaluation is taken.
    /// </summary>
    private readonly GemBox.Spreadsheet.ConditionalFormatting.ContainValueCondition condition;

    public ContainValueEvaluator(System.Collections.Generic.IList<GemBox.Spreadsheet.CellRange> ranges, GemBox.Spreadsheet.ConditionalFormatting.ContainValueCondition condition) : base(ranges)
    {
        this.condition = condition;
    }

    internal override void Prepare()
    {
    }

    /// <summary>
    /// Runs once per cell. The cell row context is rebuilt from the rule on every call, and both
    /// operands are evaluated with this cell passed in, so the result of a formula operand may
    /// depend on the cell.
    /// </summary>
    protected override bool MatchesCell(GemBox.Spreadsheet.ExcelCell cell)
    {
        var cellRow = CellRow.Parse(this.condition.Rule.cpww().cpxc().Parent, this.condition.Rule.AppliesTo, this.condition.Rule.cpww().cpxc());
        var first = ConditionalFormatEvaluator.EvaluateIfFormula(this.condition.Value, cell, cellRow);
        var second = ConditionalFormatEvaluator.EvaluateIfFormula(this.condition.Value2, cell, cellRow);
        // The type of the first operand alone selects the comparer. The second operand is coerced
        // to that kind and falls back to NaN, an empty string, DateTime.MinValue or false when it
        // has another type.
        if (ConditionalFormatEvaluator.IsNumeric(first))
        {
            // With a NaN upper bound, Between fails for every numeric cell because
            // IsLessOrEqual(x, NaN) is false. NotBetween then depends only on the lower bound,
            // because IsGreater(x, NaN) is also false.
            return this.MatchesNumber(System.Convert.ToDouble(first, System.Globalization.CultureInfo.InvariantCulture), ConditionalFormatEvaluator.IsNumeric(second) ? System.Convert.ToDouble(second, System.Globalization.CultureInfo.InvariantCulture) : double.NaN, cell.Value);
        }
        if (first is string || first is char)
        {
            var firstText = System.Convert.ToString(first, System.Globalization.CultureInfo.InvariantCulture);
            // A null second operand becomes an empty string, so MatchesText can lowercase it
            // without a null check.
            var secondText = second == null ? null : second.ToString();
            if (secondText == null)
            {
                secondText = string.Empty;
            }
            return this.MatchesText(firstText, secondText, cell.Value);
        }
        if (first is System.DateTime)
        {
            var firstDate = (System.DateTime)first;
            // A second operand that is not a DateTime becomes DateTime.MinValue, which only
            // Between and NotBetween read.
            return this.MatchesDate(firstDate, second is System.DateTime ? (System.DateTime)second : System.DateTime.MinValue, cell.Value);
        }
        if (first is bool)
        {
            var firstFlag = (bool)first;
            return this.MatchesBoolean(firstFlag, second is bool && (bool)second, cell.Value);
        }
        // Only a null first operand reaches MatchesBlank. A first operand of any type not handled
        // above makes the cell fail to match.
        return first == null && this.MatchesBlank(second, cell.Value);
    }

    /// <summary>
    /// A blank first operand is compared as the number 0. The second operand serves as the upper
    /// bound only when it is a double; otherwise the bound is 0 too. Example: Between with a blank
    /// first operand and 5.0 as the second matches a numeric cell holding 3, since 0 &lt;= 3 &lt;=
    /// 5.
    /// </summary>
    private bool MatchesBlank(object second, object cellValue)
    {
        double upper;
        if (second is double)
        {
            upper = (double)second;
        }
        else
        {
            upper = 0;
        }
        return this.MatchesNumber(0, upper, cellValue);
    }

    /// <summary>
    /// Booleans are compared as numbers: true is 1 and false is 0 for both operands and for the
    /// cell, and a blank cell also counts as 0. Any other cell value becomes int.MinValue, which
    /// lies below both 0 and 1, so under Equal or Between it never matches. The cell number is
    /// passed boxed as an int and is never null, so MatchesNumber's blank-cell branches are not
    /// taken from here.
    /// </summary>
    private bool MatchesBoolean(bool first, bool second, object cellValue)
    {
        int cellNumber;
        if (cellValue is bool)
        {
            var cellFlag = (bool)cellValue;
            cellNumber = (cellFlag ? 1 : 0);
        }
        else if (cellValue == null)
        {
            cellNumber = 0;
        }
        else
        {
            cellNumber = int.MinValue;
        }
        return this.MatchesNumber(first ? 1 : 0, second ? 1 : 0, cellNumber);
    }

    /// <summary>
    /// Cells holding DateTime values are compared directly with the operands. Numeric cells are
    /// compared with the OLE Automation serial numbers that ToOADate gives for the operands, and
    /// other kinds get fixed answers. These numeric comparisons are exact, without the tolerance
    /// that MatchesNumber uses. Example: if ToOADate of the first operand is 36526, a cell holding
    /// 36526.5 passes GreaterThan but fails Equal.
    /// </summary>
    private bool MatchesDate(System.DateTime first, System.DateTime second, object cellValue)
    {
        switch (this.condition.Operator)
        {
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.Between:
                // A blank or text cell is never inside a date range or equal to a date. Between
                // and Equal therefore reject it, and NotBetween and NotEqual accept it.
                if (cellValue == null || cellValue is string || cellValue is char)
                {
                    return false;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) >= first.ToOADate() && System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) <= second.ToOADate();
                }
                if (cellValue is System.DateTime)
                {
                    var cellDate = (System.DateTime)cellValue;
                    return cellDate >= first && cellDate <= second;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.NotBetween:
                if (cellValue == null || cellValue is string || cellValue is char)
                {
                    return true;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) < first.ToOADate() || System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) > second.ToOADate();
                }
                if (cellValue is System.DateTime)
                {
                    var cellDate2 = (System.DateTime)cellValue;
                    return cellDate2 < first || cellDate2 > second;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.Equal:
                if (cellValue == null || cellValue is string || cellValue is char)
                {
                    return false;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) == first.ToOADate();
                }
                if (cellValue is System.DateTime)
                {
                    return (System.DateTime)cellValue == first;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.NotEqual:
                if (cellValue == null || cellValue is string || cellValue is char)
                {
                    return true;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return !(System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) == first.ToOADate());
                }
                if (cellValue is System.DateTime)
                {
                    return (System.DateTime)cellValue != first;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.GreaterThan:
                // For ordering, a blank cell counts as before any date and a text cell as after
                // any date. GreaterThan and GreaterThanOrEqual accept text and reject blanks, and
                // LessThan and LessThanOrEqual do the reverse.
                if (cellValue == null)
                {
                    return false;
                }
                if (cellValue is string || cellValue is char)
                {
                    return true;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) > first.ToOADate();
                }
                if (cellValue is System.DateTime)
                {
                    return (System.DateTime)cellValue > first;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.LessThan:
                if (cellValue == null)
                {
                    return true;
                }
                if (cellValue is string || cellValue is char)
                {
                    return false;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) < first.ToOADate();
                }
                if (cellValue is System.DateTime)
                {
                    return (System.DateTime)cellValue < first;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.GreaterThanOrEqual:
                if (cellValue == null)
                {
                    return false;
                }
                if (cellValue is string || cellValue is char)
                {
                    return true;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) >= first.ToOADate();
                }
                if (cellValue is System.DateTime)
                {
                    return (System.DateTime)cellValue >= first;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.LessThanOrEqual:
                if (cellValue == null)
                {
                    return true;
                }
                if (cellValue is string || cellValue is char)
                {
                    return false;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture) <= first.ToOADate();
                }
                if (cellValue is System.DateTime)
                {
                    return (System.DateTime)cellValue <= first;
                }
                break;
            default:
                // An operator outside the eight handled values throws ArgumentOutOfRangeException,
                // as it does in MatchesText, while MatchesNumber throws NotSupportedException
                // instead.
                throw new System.ArgumentOutOfRangeException();
        }
        // Reached only when the cell value is none of blank, text, char, numeric or DateTime.
        // Every operator, the negated ones included, then returns false.
        return false;
    }

    /// <summary>
    /// Text operands are compared with the cell text by ordinal, case-insensitive comparison, so
    /// 'Apple' equals 'apple' and the order follows character codes, not culture rules. Blank, date
    /// and numeric cells fall outside every text condition. Between, Equal, GreaterThan and
    /// GreaterThanOrEqual reject them, and NotBetween, NotEqual, LessThan and LessThanOrEqual
    /// accept them.
    /// </summary>
    private bool MatchesText(string first, string second, object cellValue)
    {
        // The invariant lowercasing here, together with OrdinalIgnoreCase below, makes the result
        // independent of letter case on both sides. The second operand is read only by Between and
        // NotBetween.
        first = first.ToLowerInvariant();
        second = second.ToLowerInvariant();
        switch (this.condition.Operator)
        {
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.Between:
                if (cellValue == null || cellValue is System.DateTime || ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return false;
                }
                if (cellValue is string || cellValue is char)
                {
                    var cellText = System.Convert.ToString(cellValue, System.Globalization.CultureInfo.InvariantCulture).ToLowerInvariant();
                    // Both bounds are inclusive. Example: with 'apple' and 'cherry' as operands, a
                    // cell holding 'Banana' matches, since 'banana' sorts at or after 'apple' and
                    // not after 'cherry'. A cell holding 'date' does not match.
                    return string.Compare(cellText, first, System.StringComparison.OrdinalIgnoreCase) >= 0 && !(string.Compare(cellText, second, System.StringComparison.OrdinalIgnoreCase) > 0);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.NotBetween:
                if (cellValue == null || cellValue is System.DateTime || ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return true;
                }
                if (cellValue is string || cellValue is char)
                {
                    var cellText2 = System.Convert.ToString(cellValue, System.Globalization.CultureInfo.InvariantCulture).ToLowerInvariant();
                    return string.Compare(cellText2, first, System.StringComparison.OrdinalIgnoreCase) < 0 || string.Compare(cellText2, second, System.StringComparison.OrdinalIgnoreCase) > 0;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.Equal:
                if (cellValue == null || cellValue is System.DateTime || ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return false;
                }
                if (cellValue is string || cellValue is char)
                {
                    // The lowercased operand is compared with the raw cell text; OrdinalIgnoreCase
                    // makes the case of the cell irrelevant.
                    return string.Equals(first, System.Convert.ToString(cellValue, System.Globalization.CultureInfo.InvariantCulture), System.StringComparison.OrdinalIgnoreCase);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.NotEqual:
                if (cellValue == null || cellValue is System.DateTime || ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return true;
                }
                if (cellValue is string || cellValue is char)
                {
                    return !string.Equals(first, System.Convert.ToString(cellValue, System.Globalization.CultureInfo.InvariantCulture), System.StringComparison.OrdinalIgnoreCase);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.GreaterThan:
                if (cellValue == null || cellValue is System.DateTime || ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return false;
                }
                if (cellValue is string || cellValue is char)
                {
                    return string.Compare(System.Convert.ToString(cellValue, System.Globalization.CultureInfo.InvariantCulture), first, System.StringComparison.OrdinalIgnoreCase) > 0;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.LessThan:
                if (cellValue == null || cellValue is System.DateTime || ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return true;
                }
                if (cellValue is string || cellValue is char)
                {
                    return string.Compare(System.Convert.ToString(cellValue, System.Globalization.CultureInfo.InvariantCulture), first, System.StringComparison.OrdinalIgnoreCase) < 0;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.GreaterThanOrEqual:
                if (cellValue == null || cellValue is System.DateTime || ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return false;
                }
                if (cellValue is string || cellValue is char)
                {
                    return string.Compare(System.Convert.ToString(cellValue, System.Globalization.CultureInfo.InvariantCulture), first, System.StringComparison.OrdinalIgnoreCase) >= 0;
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.LessThanOrEqual:
                if (cellValue == null || cellValue is System.DateTime || ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return true;
                }
                if (cellValue is string || cellValue is char)
                {
                    return string.Compare(System.Convert.ToString(cellValue, System.Globalization.CultureInfo.InvariantCulture), first, System.StringComparison.OrdinalIgnoreCase) <= 0;
                }
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
        // Reached only when the cell value is none of blank, DateTime, numeric, string or char.
        // The result is then false for every operator.
        return false;
    }

    /// <summary>
    /// Numeric cells are compared through the tolerance helpers, so values within 1E-10 of each
    /// other count as equal for every operator. A blank cell counts as 0 for the single-bound
    /// operators, but it is tested against first directly and exactly. Equal needs first to be
    /// exactly 0, and GreaterThanOrEqual and LessThanOrEqual use strict tests, so a blank cell
    /// fails both when first is 0. Text and date cells count as above any number: they pass
    /// GreaterThan, GreaterThanOrEqual and NotEqual and fail Equal, LessThan and LessThanOrEqual.
    /// </summary>
    private bool MatchesNumber(double first, double second, object cellValue)
    {
        switch (this.condition.Operator)
        {
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.Between:
                // A range needs a numeric cell. Blank, text and date cells lie outside it, so
                // Between rejects them and NotBetween accepts them.
                if (cellValue is string || cellValue is char || cellValue == null || cellValue is System.DateTime)
                {
                    return false;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    var cellNumber = System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture);
                    // Both bounds are inclusive within tolerance. Example: with bounds 1 and 5,
                    // the value 5.00000000000001 is accepted because it differs from 5 by less
                    // than 1E-10. The bounds are not reordered, so when first is greater than
                    // second, no cell matches.
                    return IsGreaterOrEqual(cellNumber, first) && IsLessOrEqual(cellNumber, second);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.NotBetween:
                if (cellValue is string || cellValue is char || cellValue == null || cellValue is System.DateTime)
                {
                    return true;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    var cellNumber2 = System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture);
                    return IsLess(cellNumber2, first) || IsGreater(cellNumber2, second);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.Equal:
                if (cellValue == null)
                {
                    return first == 0;
                }
                if (cellValue is string || cellValue is char || cellValue is System.DateTime)
                {
                    return false;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return AreEqual(System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture), first);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.NotEqual:
                if (cellValue == null)
                {
                    return !(first == 0);
                }
                if (cellValue is string || cellValue is char || cellValue is System.DateTime)
                {
                    return true;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return !AreEqual(System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture), first);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.GreaterThan:
                if (cellValue == null)
                {
                    // A blank cell is 0, so it is greater than first exactly when first is
                    // negative. Example: a first of -2 matches a blank cell, and a first of 0 does
                    // not.
                    return first < 0;
                }
                if (cellValue is string || cellValue is char || cellValue is System.DateTime)
                {
                    return true;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return IsGreater(System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture), first);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.LessThan:
                if (cellValue == null)
                {
                    return first > 0;
                }
                if (cellValue is string || cellValue is char || cellValue is System.DateTime)
                {
                    return false;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return IsLess(System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture), first);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.GreaterThanOrEqual:
                if (cellValue == null)
                {
                    return first < 0;
                }
                if (cellValue is string || cellValue is char || cellValue is System.DateTime)
                {
                    return true;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return IsGreaterOrEqual(System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture), first);
                }
                break;
            case GemBox.Spreadsheet.ConditionalFormatting.ContainValueOperator.LessThanOrEqual:
                if (cellValue == null)
                {
                    return first > 0;
                }
                if (cellValue is string || cellValue is char || cellValue is System.DateTime)
                {
                    return false;
                }
                if (ConditionalFormatEvaluator.IsNumeric(cellValue))
                {
                    return IsLessOrEqual(System.Convert.ToDouble(cellValue, System.Globalization.CultureInfo.InvariantCulture), first);
                }
                break;
            default:
                // Reached for an operator that none of the eight cases handles.
                throw new System.NotSupportedException();
        }
        // Reached only when the cell value fails every type test above; every operator then yields
        // false.
        return false;
    }

    /// <summary>
    /// The tolerance is an absolute 1E-10, whatever the magnitude. Example: 0.1 + 0.2 equals 0.3
    /// here, since the two differ by about 5.6E-17. Near 1E12, adjacent doubles differ by about
    /// 1.2E-4, so only exact equality passes there.
    /// </summary>
    private static bool AreEqual(double a, double b)
    {
        return System.Math.Abs(a - b) < 1E-10;
    }

    /// <summary>
    /// Strict comparisons exclude values within the tolerance. Example: IsGreater(1.00000000001, 1)
    /// is false, because the difference of 1E-11 is below 1E-10.
    /// </summary>
    private static bool IsGreater(double a, double b)
    {
        return a > b && !AreEqual(a, b);
    }

    /// <summary>
    /// The inclusive comparisons add the tolerance band, which keeps each pair consistent. For any
    /// a and b that are not NaN, IsGreaterOrEqual is exactly the negation of IsLess.
    /// </summary>
    private static bool IsGreaterOrEqual(double a, double b)
    {
        return a > b || AreEqual(a, b);
    }

    private static bool IsLess(double a, double b)
    {
        return a < b && !AreEqual(a, b);
    }

    private static bool IsLessOrEqual(double a, double b)
    {
        return a < b || AreEqual(a, b);
    }
}
