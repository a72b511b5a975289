/*
 * Decides whether a cell's integer value meets a data-validation rule. IsValid turns both formulas
 * into optional integer bounds through ParseOperand, then compares the cell's IntValue using the
 * rule's operator. ParseOperand first tries a plain integer parse, and only falls back to formula
 * evaluation against the rule's cell ranges when that fails. A failed evaluation, an exception or
 * an operator the switch does not handle all yield false.
 */
using GemBox.Spreadsheet;

internal sealed class DataValidationChecker
{
    #region Ctors

    public DataValidationChecker()
    {
    }

    #endregion


    #region Methods

    /// <summary>
    /// It handles possible formula calculation and then compares.
    /// </summary>
    /// <returns>False if the constraint cannot be evaluated.</returns>
    public static bool IsValid(DataValidation constraint, ExcelCell cell)
    {
        // A bound stays null when its formula is absent or its result is not an integer. The
        // lifted comparisons with null then give false, so Between fails when either bound is
        // missing.
        int? leftBound = null, rightBound = null;
        try
        {
            leftBound = ParseOperand(constraint.Formula1, cell, constraint);
            rightBound = ParseOperand(constraint.Formula2, cell, constraint);

            switch (constraint.Operator)
            {
                case DataValidationOperator.Between:
                    return leftBound <= cell.IntValue && cell.IntValue <= rightBound;

                case DataValidationOperator.NotBetween:
                    // The explicit HasValue checks matter here: without them, the negation would
                    // turn a comparison that failed on a null bound into true.
                    return leftBound.HasValue && rightBound.HasValue && !(leftBound <= cell.IntValue && cell.IntValue <= rightBound);

                case DataValidationOperator.Equal:
                    return leftBound == cell.IntValue;

                case DataValidationOperator.NotEqual:
                    return leftBound != cell.IntValue;

                case DataValidationOperator.LessThan:
                    // The single-bound operators use only Formula1. With a missing or non-integer
                    // bound, these ordered comparisons return false.
                    return cell.IntValue < leftBound;

                case DataValidationOperator.LessThanOrEqual:
                    return cell.IntValue <= leftBound;

                case DataValidationOperator.GreaterThan:
                    return cell.IntValue > leftBound;

                case DataValidationOperator.GreaterThanOrEqual:
                    return cell.IntValue >= leftBound;
            }
        }
        catch { } // Formula evaluation may throw if the formula cannot be calculated.

        return false;
    }


    /// <summary>
    /// Parses the operand as an integer; if that fails, evaluates it as a formula.
    /// </summary>
    public static int? ParseOperand(object bound, ExcelCell cell, DataValidation constraint)
    {
        if (bound == null)
        {
            return null;
        }

        int intBound;
        // Plain numbers skip the evaluator: for example, "10" returns 10 straight away.
        if (int.TryParse(bound.ToString(), out intBound))
        {
            return intBound;
        }
        else
        {
            int intResolvedBound;
            // Text that is not an integer is calculated as a formula for this cell within the
            // rule's ranges. Exceptions are not caught here, only in IsValid.
            object resolvedBound = Evaluator2.Calculate(cell, bound.ToString(), constraint.CellRanges);

            // The evaluated result must also print as an integer. A result such as 2.5 gives null.
            if (int.TryParse(resolvedBound.ToString(), out intResolvedBound))
            {
                return intResolvedBound;
            }
            else
            {
                return null;
            }
        }
    }

    #endregion
}
