/*
 * Criterion that rejects every value, whatever the context.
 */
namespace GemBox.Spreadsheet.CalculationEngine.Functions.Criteria;

internal class AlwaysFalseCriteria: ICriteria
{
    public bool IsMatch(object otherValue, SpreadsheetExpressionContext context)
    {
        return false;
    }
}
