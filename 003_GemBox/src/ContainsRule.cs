/*
 * Decides whether a cell matches a conditional-formatting rule of the blanks or errors kind, for
 * the cell ranges handed to the base class. The constructor rejects the Text, Date and default
 * condition types. MatchesCell then tests the remaining types against the cell's value type, its
 * string value or its error value.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.ConditionalFormatting;

internal sealed class ContainsRule : RangeCellMatcher
{
    private readonly ContainCondition condition;

    /// <summary>
    /// Initializes a new instance of the <see cref="GemBox.Spreadsheet.ConditionalFormatting.ContainCondition"/>-based rule.
    /// </summary>
    /// <param name="cellsRanges">A list of <see cref="GemBox.Spreadsheet.CellRange"/> structures.</param>
    /// <param name="condition">A condition of the rule.</param>
    public ContainsRule(System.Collections.Generic.IList<GemBox.Spreadsheet.CellRange> cellsRanges, GemBox.Spreadsheet.ConditionalFormatting.ContainCondition condition) : base(cellsRanges)
    {
        if (condition.ContainConditionType == ContainConditionType.Text || condition.ContainConditionType == default(ContainConditionType) || condition.ContainConditionType == ContainConditionType.Date)
            throw new InvalidOperationException(StringTable.GetLabel(-535517365));

        this.condition = condition;
    }

    /// <summary>
    /// A dummy method.
    /// </summary>
    internal override void Prepare()
    {
        
	}

    protected override bool MatchesCell(GemBox.Spreadsheet.ExcelCell cell)
    {
        // Any type not listed here, including any the constructor lets through, matches no cell.
        switch (condition.ContainConditionType)
        {
            case ContainConditionType.Blanks:
                return IsBlank(cell);
            case ContainConditionType.NoBlanks:
                return !IsBlank(cell);
            case ContainConditionType.Errors:
                return HasError(cell);
            case ContainConditionType.NoErrors:
                return !HasError(cell);
        }

        return false;
    }

    private static bool IsBlank(GemBox.Spreadsheet.ExcelCell cell)
    {
        // A cell whose value type is the default counts as blank. Otherwise only an empty string
        // does: a non-string value makes cellValue null, and null?.Length == 0 is false.
        if (cell.ValueType == default(CellValueType))
            return true;

        var cellValue = cell.Value as string;
        return cellValue?.Length == 0;
    }

    private static bool HasError(GemBox.Spreadsheet.ExcelCell cell)
    {
        return cell.cqyf().HasValue;
    }
}
