/*
 * Matches values against a wildcard pattern built once per criterion; error values never match,
 * and other values are compared by their Convert.ToString text.
 */
using System;

namespace GemBox.Spreadsheet.CalculationEngine.Functions.Criteria;

internal class WildcardCriteria : ICriteria
{
    private WildcardStringMatcher matcher;

    public WildcardCriteria(string value)
    {
        matcher = new WildcardStringMatcher(value);
    }

    public bool IsMatch(object otherValue, SpreadsheetExpressionContext context)
    {
        if (otherValue is ErrorValue)
            return false;

        var s = Convert.ToString(otherValue);
        return matcher.IsMatch(s);
    }
}
