/*
 * Evaluates worksheet conditional formatting rules against individual cells. CreateRuleFormatter
 * turns a rule's applies-to text into cell ranges, picks a matcher from the runtime type of the
 * rule's condition, and prepares it once. GetApplicableFormats, GetIconSet and GetDataBar then
 * walk the rules of a cell's sheet, test each match, and ask the rule's prepared formatter for a
 * style, icon or bar. The threshold helpers turn conditional values into numbers taken from an
 * ascending list of range values. Formula text is evaluated through one CellEvaluator cached on
 * cell.Parent.Parent, so every evaluation retargets and shares that object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.ConditionalFormatting;

internal static class ConditionalFormatEvaluator {

    /// <summary>
    /// Reads only the used part of each range and counts each cell once. Numeric values are kept as
    /// numbers, and DateTime values become OLE Automation dates so they can be compared with
    /// numbers. Text, booleans and empty cells are skipped. The list comes back unsorted, but
    /// GetThreshold expects ascending order, so callers must sort it first.
    /// </summary>
    public static List<double> CollectNumbers(IList<CellRange> ranges) {
        List<double> numbers = new List<double>();
        foreach (ExcelCell cell in EnumerateCells(ranges, true)) {
            object value = cell.Value;
            if (IsNumeric(value)) {
                numbers.Add(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            else if (value is DateTime date) {
                numbers.Add(date.ToOADate());
            }
        }
        return numbers;
    }

    /// <summary>
    /// With usedOnly set, each range is first cut down to its used range so that empty cells are
    /// not walked. Distinct then drops cells that appear in more than one overlapping range, using
    /// ExcelCell's equality.
    /// </summary>
    public static IEnumerable<ExcelCell> EnumerateCells(IEnumerable<CellRange> ranges, bool usedOnly) {
        if (usedOnly) {
            ranges = ranges.Select(range => range.GetUsedRange());
        }
        return ranges.SelectMany<CellRange, ExcelCell>(range => range).Distinct();
    }

    public static bool IsNumeric(object value) {
        if (value == null) {
            return false;
        }
        // Covers the built-in integer, floating-point and decimal types only; bool, char, DateTime
        // and strings all return false.
        return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal;
    }

    /// <summary>
    /// A DateTime becomes its OLE Automation date; any other value goes through Convert, which
    /// throws for values it cannot convert.
    /// </summary>
    public static double ToDouble(object value) {
        if (value is DateTime date) {
            return date.ToOADate();
        }
        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Only strings that start with '=' are treated as formulas; every other value, including null,
    /// is returned unchanged.
    /// </summary>
    public static object EvaluateIfFormula(object value, ExcelCell cell, CellRow context) {
        string text = value as string;
        if (text == null || !StringHelper.StartsWith(text, '=')) {
            return value;
        }
        return EvaluateFormula(text, cell, context);
    }

    public static object EvaluateFormula(string formulaText, ExcelCell cell, CellRow context) {
        if (string.IsNullOrEmpty(formulaText)) {
            return null;
        }
        CellFormula formula = new CellFormula(cell.Worksheet, formulaText);
        // The evaluator is created on the first call and stored for later calls; after that it is
        // pointed at the current cell as both origin and evaluated cell. This must happen before
        // SetFormula and Calculate, or those steps would run against the previous cell.
        CellEvaluator evaluator = cell.Parent.Parent.CachedCellEvaluator;
        if (evaluator == null) {
            cell.Parent.Parent.CachedCellEvaluator = evaluator = new CellEvaluator(cell, null);
        }
        else {
            evaluator.SetOriginCell(cell);
            evaluator.SetEvaluatedCell(cell);
        }
        // EvaluateValue passes a null context here.
        evaluator.SetFormula(context);
        // Calculation errors are thrown only when the ThrowCalculationException flag is set in the
        // calculation options.
        formula.Calculate(evaluator, (cell.Parent.Parent.CalculationOptions.GetFlags() & CalculationFlags.ThrowCalculationException) != 0);
        return formula.GetCachedValue();
    }

    /// <summary>
    /// sortedValues must be in ascending order, because its first and last items are taken as the
    /// lowest and highest values. The method returns null for an empty list, for None and
    /// Automatic, and whenever a value does not evaluate to a number.
    /// </summary>
    public static double? GetThreshold(IList<double> sortedValues, ConditionalValue value, ExcelCell cell) {
        if (sortedValues.Count == 0) {
            return null;
        }
        double lowest = sortedValues[0];
        double highest = sortedValues[sortedValues.Count - 1];
        switch (value.ValueType) {
            case ConditionalValueType.None:
                return null;
            case ConditionalValueType.Lowest:
                return lowest;
            case ConditionalValueType.Highest:
                return highest;
            case ConditionalValueType.Automatic:
                return null;
            case ConditionalValueType.Number:
                return EvaluateValue(value, cell);
            case ConditionalValueType.Percent:
                double? percent = EvaluateValue(value, cell);
                if (!percent.HasValue) {
                    return null;
                }
                // Percent interpolates linearly between the lowest and highest values; for
                // example, with values from 10 to 50 and 25 percent, the result is 10 + 40 × 25 /
                // 100 = 20.
                return lowest + (highest - lowest) * percent.Value / 100d;
            case ConditionalValueType.Formula:
                return EvaluateValue(value, cell);
            case ConditionalValueType.Percentile:
                double? percentile = EvaluateValue(value, cell);
                if (!percentile.HasValue) {
                    return null;
                }
                // Percentile picks an item by its rounded position. With 5 values and 50,
                // Math.Round(2.5) rounds half to even, giving index 2. With 100 the index is 5,
                // which is clamped to the highest value, and a negative index is clamped to the
                // lowest.
                int index = (int)Math.Round(sortedValues.Count * percentile.Value / 100d);
                if (index < 0) {
                    return lowest;
                }
                if (index >= sortedValues.Count) {
                    return highest;
                }
                return sortedValues[index];
            default:
                // Any value type not listed above throws.
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// A numeric stored value is used as it is. Any other value is turned into invariant text and
    /// evaluated as a formula without checking for a leading '='. A result that is not numeric,
    /// including a DateTime, gives null.
    /// </summary>
    private static double? EvaluateValue(ConditionalValue value, ExcelCell cell) {
        if (value.Value == null) {
            return null;
        }
        if (IsNumeric(value.Value)) {
            return Convert.ToDouble(value.Value, CultureInfo.InvariantCulture);
        }
        object result = EvaluateFormula(Convert.ToString(value.Value, CultureInfo.InvariantCulture), cell, null);
        if (!IsNumeric(result)) {
            return null;
        }
        return Convert.ToDouble(result, CultureInfo.InvariantCulture);
    }

    public static IRuleFormatter CreateRuleFormatter(ConditionalFormatRule rule) {
        RangeCellMatcher formatter;
        List<CellRange> ranges = GetRanges(rule);
        FormatCondition condition = rule.Condition;
        // More specific Contain* condition types are tested before ContainCondition; if any of
        // them derives from it, moving ContainCondition earlier would send those conditions to
        // ContainsRule.
        if (condition is AboveOrBelowAverageCondition aboveOrBelowAverage) {
            formatter = new AboveAverageRule(ranges, aboveOrBelowAverage);
        }
        else if (condition is UniqueOrDuplicateCondition uniqueOrDuplicate) {
            formatter = new UniqueValueRule(ranges, uniqueOrDuplicate);
        }
        else if (condition is TopOrBottomRankedCondition topOrBottomRanked) {
            formatter = new TopBottomRankRule(ranges, topOrBottomRanked);
        }
        else if (condition is ContainDateCondition containDate) {
            formatter = new ContainDateRule(ranges, containDate);
        }
        else if (condition is ContainTextCondition containText) {
            formatter = new ContainTextRule(ranges, containText);
        }
        else if (condition is ContainValueCondition containValue) {
            formatter = new ContainValueEvaluator(ranges, containValue);
        }
        else if (condition is ContainCondition contain) {
            formatter = new ContainsRule(ranges, contain);
        }
        else if (condition is FormulaCondition formulaCondition) {
            formatter = new FormulaConditionalRule(ranges, formulaCondition);
        }
        else if (condition is ColorScaleCondition colorScale) {
            formatter = new ColorScaleRule(ranges, colorScale);
        }
        else if (condition is IconSetCondition iconSet) {
            formatter = new CellRangeIconSetRule(ranges, iconSet);
        }
        else if (condition is DataBarCondition dataBar) {
            formatter = new DataBarFormatter(ranges, dataBar);
        }
        else {
            // Condition types with no matcher here are rejected.
            throw new NotSupportedException(StringTable.GetLabel(-535517391) + typeof(FormatCondition));
        }
        // Prepare runs once, here, so the formatter is ready before the Get* methods below call
        // it.
        formatter.Prepare();
        return formatter;
    }

    private static List<CellRange> GetRanges(ConditionalFormatRule rule) {
        List<CellRange> ranges = new List<CellRange>();
        // The applies-to text is parsed in the context of the worksheet that owns the rule.
        CollectRanges(CellRow.Parse(rule.GetOwner().GetWorksheet().Parent, rule.AppliesTo, rule.GetOwner().GetWorksheet()), ranges);
        return ranges;
    }

    /// <summary>
    /// Flattens parsed references into ranges. A single-cell reference becomes a one-cell range, a
    /// defined name is expanded recursively through its parsed definition, and a table reference
    /// adds its range. Any other reference kind adds nothing.
    /// </summary>
    private static void CollectRanges(CellRow references, IList<CellRange> ranges) {
        foreach (FormulaReference reference in references) {
            if (reference is CellRangeReference rangeReference) {
                if (rangeReference.Value() is CellRange range) {
                    ranges.Add(range);
                }
                if (rangeReference.Value() is ExcelCell cell) {
                    ranges.Add(cell.ToCellRange());
                }
            }
            else if (reference is DefinedNameReference nameReference) {
                CollectRanges(nameReference.Definition.ParseFormula(), ranges);
            }
            else if (reference is TableRefToken tableReference) {
                ranges.Add(tableReference.GetRange());
            }
        }
    }

    /// <summary>
    /// Rules are visited in collection order. A matching color-scale rule adds its computed color
    /// and never stops the walk, even if StopIfTrue is set. Data bar and icon set rules are skipped
    /// here because GetDataBar and GetIconSet handle them. Any other matching rule adds its
    /// overrides, if it has any, and StopIfTrue ends the walk after that rule even when it had no
    /// overrides.
    /// </summary>
    public static List<StyleOverrides> GetApplicableFormats(ExcelCell cell) {
        List<StyleOverrides> formats = new List<StyleOverrides>();
        foreach (ConditionalFormatRule rule in cell.Parent.ConditionalFormatting) {
            if (rule.Matches(cell)) {
                FormatConditionType conditionType = rule.Condition.ConditionType;
                if (conditionType == FormatConditionType.ColorScale) {
                    if (rule.GetFormatter() is ColorScaleRule colorScale) {
                        formats.Add(colorScale.GetColor(cell));
                    }
                    continue;
                }
                if (conditionType == FormatConditionType.DataBar || conditionType == FormatConditionType.IconSet) {
                    continue;
                }
                if (rule.Condition.Overrides != null) {
                    formats.Add(rule.Condition.Overrides);
                }
                if (rule.StopIfTrue) {
                    return formats;
                }
            }
        }
        return formats;
    }

    /// <summary>
    /// The first matching icon-set rule wins, and its formatter is cast to CellRangeIconSetRule, so
    /// the cast throws for any other formatter type. When no rule matches, the method returns null
    /// and showIconOnly stays false.
    /// </summary>
    public static SpreadsheetIcon? GetIconSet(ExcelCell cell, out bool showIconOnly) {
        showIconOnly = false;
        foreach (ConditionalFormatRule rule in cell.Parent.ConditionalFormatting) {
            if (rule.Condition is IconSetCondition iconSet && rule.Matches(cell)) {
                showIconOnly = iconSet.ShowIconOnly;
                return ((CellRangeIconSetRule)rule.GetFormatter()).GetIcon(cell);
            }
        }
        return null;
    }

    /// <summary>
    /// The first matching data-bar rule wins, and its formatter is cast to DataBarFormatter. When
    /// no rule matches, the method returns null and showBarOnly stays false.
    /// </summary>
    public static DataBarInfo GetDataBar(ExcelCell cell, out bool showBarOnly) {
        showBarOnly = false;
        foreach (ConditionalFormatRule rule in cell.Parent.ConditionalFormatting) {
            if (rule.Condition is DataBarCondition dataBar && rule.Matches(cell)) {
                showBarOnly = dataBar.ShowBarOnly;
                return ((DataBarFormatter)rule.GetFormatter()).CreateDataBarInfo(cell);
            }
        }
        return null;
    }
}
