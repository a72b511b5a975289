/*
 * Implements conditional counting, summing, averaging, maximum and minimum for the calculation
 * engine, made available through RegisterFunctions. Each function resolves its range arguments
 * into cell ranges and its criterion arguments into matchers, then walks the criteria ranges cell
 * by cell. CountIf, Sum and Average read a criteria range at position 0 and a criterion at
 * position 1, and Sum and Average take an optional value range third. The multi-criterion
 * functions take a value range first and then range/criterion pairs, advancing one enumerator per
 * range in lockstep. Matching cells are mapped by relative offset into the value range, and only
 * cells that yield a number feed the totals.
 */
#nullable enable

using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;

/// <summary>
/// Bedingte Aggregat-/Statistik-Funktionen: Zählen, Summe, Mittelwert, Maximum und Minimum
/// über Zellen, die ein oder mehrere Kriterien erfüllen.
/// </summary>
internal sealed class ConditionalAggregateFunctions
{
    /// <summary>
    /// Registers the eight functions under names read from resource strings, each with its
    /// argument-count limits; MaxIf and MinIf also pass one more resource string.
    /// </summary>
    public static void RegisterFunctions(IExcelFunctionRegistry registry)
    {
        registry.Register(ResourceStrings.GetString(-568989879), 2, CountIf, ParameterTypes.ForIndices(new int[] { 1 }), null);
        registry.Register(ResourceStrings.GetString(-569348110), 2, int.MaxValue, CountIfs, ParameterTypes.FromIndex(1), null);
        registry.Register(ResourceStrings.GetString(-568989881), 2, 3, Sum, ParameterTypes.ForIndices(new int[] { 1 }), null);
        registry.Register(ResourceStrings.GetString(-569349260), 3, int.MaxValue, SumIf, ParameterTypes.FromIndex(2), null);
        registry.Register(ResourceStrings.GetString(-569348060), 2, 3, Average, ParameterTypes.ForIndices(new int[] { 1 }), null);
        registry.Register(ResourceStrings.GetString(-569348012), 3, int.MaxValue, AverageIf, ParameterTypes.FromIndex(2), null);
        registry.Register(ResourceStrings.GetString(-568989837), 3, int.MaxValue, MaxIf, ParameterTypes.FromIndex(2), ResourceStrings.GetString(-569347859));
        registry.Register(ResourceStrings.GetString(-568989842), 3, int.MaxValue, MinIf, ParameterTypes.FromIndex(2), ResourceStrings.GetString(-569347859));
    }

    public static object? CountIf(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        var calcContext = (CalcContext)context;
        CellRange range = GetRanges(arguments, calcContext, 0)[0];
        CriteriaMatcher criteria = GetCriteria(arguments, calcContext, 1)[0];
        // A cell is counted only when the criterion matches its dereferenced value; calculation
        // errors reach the matcher as ErrorResult values instead of aborting the count.
        return RangeHelpers.Narrow(range, criteria, calcContext)
                           .Count(cell => criteria.Matches(GetCellValue(cell, calcContext), calcContext));
    }

    public static object? CountIfs(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        // Arguments must come as range/criterion pairs, so an odd count is rejected with a Value
        // error.
        if (arguments.Count % 2 != 0)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, ResourceStrings.GetString(-568990051));

        var calcContext = (CalcContext)context;
        var ranges = GetRanges(arguments, calcContext, 0);
        var criteria = GetCriteria(arguments, calcContext, 1);

        var enumerators = RangeHelpers.Narrow(ranges, criteria, calcContext)
                                      .Select(range => range.GetEnumerator())
                                      .ToList();

        int count = 0;
        // All calls MoveNext in order and stops at the first exhausted enumerator, so the loop
        // ends when any range runs out; GetRanges has already required equal sizes.
        while (enumerators.All(enumerator => enumerator.MoveNext()))
        {
            if (MatchesAll(enumerators, criteria, calcContext))
                ++count;
        }
        return count;
    }

    public static object? Sum(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        double sum = 0;
        // GetMatchingCells is lazy, so the arguments are evaluated only once this loop starts;
        // cells without a number are skipped and leave the sum unchanged.
        foreach (var cell in GetMatchingCells(arguments, context))
        {
            if (RangeHelpers.TryGetNumber(cell, (CalcContext)context, out double value))
                sum += value;
        }
        return sum;
    }

    public static object? SumIf(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        double sum = 0;
        foreach (var cell in GetCellsMatchingAll(arguments, context))
        {
            if (RangeHelpers.TryGetNumber(cell, (CalcContext)context, out double value))
                sum += value;
        }
        return sum;
    }

    public static object? Average(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        double sum = 0;
        int count = 0;
        foreach (var cell in GetMatchingCells(arguments, context))
        {
            if (RangeHelpers.TryGetNumber(cell, (CalcContext)context, out double value))
            {
                sum += value;
                ++count;
            }
        }
        // With no numeric matching cell the result would be 0/0, so a DivideByZero error is raised
        // instead.
        if (count == 0)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, ResourceStrings.GetString(-568990021));
        return sum / count;
    }

    public static object? AverageIf(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        double sum = 0;
        int count = 0;
        foreach (var cell in GetCellsMatchingAll(arguments, context))
        {
            if (RangeHelpers.TryGetNumber(cell, (CalcContext)context, out double value))
            {
                sum += value;
                ++count;
            }
        }
        // Same empty case as Average: no numeric match raises DivideByZero.
        if (count == 0)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, ResourceStrings.GetString(-568990021));
        return sum / count;
    }

    public static object? MaxIf(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        double maxValue = double.MinValue;
        foreach (var cell in GetCellsMatchingAll(arguments, context))
        {
            if (RangeHelpers.TryGetNumber(cell, (CalcContext)context, out double value) && value > maxValue)
                maxValue = value;
        }
        // double.MinValue serves as the nothing-found marker; if no matching cell held a number, 0
        // is returned instead of the marker.
        return maxValue == double.MinValue ? 0 : maxValue;
    }

    public static object? MinIf(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        double minValue = double.MaxValue;
        foreach (var cell in GetCellsMatchingAll(arguments, context))
        {
            if (RangeHelpers.TryGetNumber(cell, (CalcContext)context, out double value) && value < minValue)
                minValue = value;
        }
        // double.MaxValue is the nothing-found marker here, turned into 0 when no matching cell
        // held a number.
        return minValue == double.MaxValue ? 0 : minValue;
    }

    // Ein Kriterium: erster Bereich = Kriterienbereich, optionaler dritter Bereich = Aggregat-Range.
    private static IEnumerable<ExcelCell> GetMatchingCells(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        var calcContext = (CalcContext)context;
        CellRange criteriaRange = GetRange(arguments[0], calcContext, true);
        // With exactly three arguments the third range supplies the values; otherwise the criteria
        // range supplies them itself.
        CellRange valueRange = arguments.Count != 3
                 ? criteriaRange
                 : GetRange(arguments[2], calcContext, true);
        CriteriaMatcher criteria = GetCriteria(arguments, calcContext, 1)[0];
        criteriaRange = RangeHelpers.Narrow(criteriaRange, criteria, calcContext);

        foreach (var cell in criteriaRange)
        {
            if (criteria.Matches(GetCellValue(cell, calcContext), calcContext))
                yield return GetOffsetCell(criteriaRange, cell, valueRange);
        }
    }

    // Mehrere Kriterien: erster Bereich = Aggregat-Range, danach Paare (criteria_range, criteria).
    private static IEnumerable<ExcelCell> GetCellsMatchingAll(IList<FormulaExpression> arguments, IEvaluationContext context)
    {
        var calcContext = (CalcContext)context;
        CellRange valueRange = GetRange(arguments[0], calcContext, true);
        List<CellRange> criteriaRanges = GetRanges(arguments, calcContext, 1);
        List<CriteriaMatcher> criteria = GetCriteria(arguments, calcContext, 2);
        criteriaRanges = RangeHelpers.Narrow(criteriaRanges, criteria, calcContext);

        // One enumerator per criteria range; they advance together, so index i of every range
        // refers to the same relative cell.
        List<IEnumerator<ExcelCell>> enumerators = criteriaRanges.Select(range => range.GetEnumerator()).ToList();

        while (enumerators.All(enumerator => enumerator.MoveNext()))
        {
            if (!MatchesAll(enumerators, criteria, calcContext))
                continue;

            // The value cell is located from the first criteria range's current cell; because the
            // enumerators move together, that position is shared by all criteria ranges.
            yield return GetOffsetCell(criteriaRanges[0], enumerators[0].Current, valueRange);
        }
    }

    private static object? GetCellValue(ExcelCell cell, CalcContext context)
    {
        try
        {
            // An error raised while calculating the cell becomes an ErrorResult, so a single bad
            // cell is a value the criterion can test rather than a failure of the whole function.
            return ValueConverter.Dereference(cell.GetValueForCalculation(context, true), false);
        }
        catch (SpreadsheetCalculationException exception)
        {
            return new ErrorResult(exception.Error);
        }
    }

    // Bereiche an jeder zweiten Position ab startIndex; alle müssen gleich groß sein.
    private static List<CellRange> GetRanges(IList<FormulaExpression> arguments, CalcContext context, int startIndex)
    {
        // This first pass only checks shapes, resolving each range with aggregate set to false;
        // the ranges are resolved again below with aggregate set to true for the actual iteration.
        CellRange firstRange = GetRange(arguments[startIndex], context, false);
        for (int index = startIndex + 2; index < arguments.Count; index += 2)
        {
            CellRange range = GetRange(arguments[index], context, false);
            if (index != startIndex)
            {
                // Sizes are compared by index spans: A1:B3 and D5:E7 both span 1 column step and 2
                // row steps, so they pass, while A1:A3 against D5:E7 fails on the column span.
                if (range.LastColumnIndex - range.FirstColumnIndex != firstRange.LastColumnIndex - firstRange.FirstColumnIndex
                    || range.LastRowIndex - range.FirstRowIndex != firstRange.LastRowIndex - firstRange.FirstRowIndex)
                {
                    throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, ResourceStrings.GetString(-568989991));
                }
            }
        }

        var ranges = new List<CellRange>();
        for (int index = startIndex; index < arguments.Count; index += 2)
            ranges.Add(GetRange(arguments[index], context, true));

        return ranges;
    }

    private static CellRange GetRange(FormulaExpression argument, CalcContext context, bool aggregate)
    {
        var reference = argument as ReferenceExpression;
        // Reference expressions are evaluated with the aggregate flag, any other expression
        // plainly; the result must resolve to a cell grid or a Value error is raised.
        CachedCellGrid? grid = ReferenceResolver.Resolve(reference != null ? reference.Evaluate(context, aggregate) : argument.Evaluate(context));
        if (grid == null)
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, ResourceStrings.GetString(-568989976));
        return grid.GetRange();
    }

    // Kriterien an jeder zweiten Position ab startIndex
    private static List<CriteriaMatcher> GetCriteria(IList<FormulaExpression> arguments, CalcContext context, int startIndex)
    {
        var criteria = new List<CriteriaMatcher>();

        // Criteria sit at every second position from startIndex, matching the ranges GetRanges
        // reads starting one position earlier.
        for (int index = startIndex; index < arguments.Count; index += 2)
            criteria.Add(CriteriaFactory.Create(arguments[index], context));

        return criteria;
    }

    // Alle Kriterien müssen für die aktuelle Zelle des jeweiligen Bereichs zutreffen (AND).
    private static bool MatchesAll(IList<IEnumerator<ExcelCell>> enumerators, IList<CriteriaMatcher> criteria, CalcContext context)
    {
        // Enumerator i is tested against criterion i, and the check stops at the first mismatch.
        for (int index = 0; index < enumerators.Count; index++)
        {
            if (!criteria[index].Matches(GetCellValue(enumerators[index].Current, context), context))
                return false;
        }

        return true;
    }

    // Zelle an derselben relativen Position in der Zielrange.
    private static ExcelCell GetOffsetCell(CellRange sourceRange, ExcelCell cell, CellRange targetRange)
    {
        // Example: source B2:B5 and cell B4 give a row offset of 2 and a column offset of 0; with
        // target D10:D13 the result is D12.
        int columnOffset = cell.Column.Index - sourceRange.FirstColumnIndex;
        int rowOffset = cell.Row.Index - sourceRange.FirstRowIndex;
        // Only the target's top-left corner is used, so the target's size is not checked here.
        return targetRange.Parent.Cells[targetRange.FirstRowIndex + rowOffset, targetRange.FirstColumnIndex + columnOffset];
    }
}
