/*
 * Translates between the enum values used for views, pivot tables, tables, calculation mode and
 * pictures and the label text returned by StringTable.GetLabel, and normalizes hyperlink addresses
 * between local paths and file URIs. Each Parse method compares its input against labels in a
 * fixed order, and where a Parse and Format pair exists, both use the same label id for each named
 * value. Unknown input is handled per method: some fall back to a default value, others throw. The
 * last group builds SpreadsheetException instances that callers throw themselves.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using GemBox.Spreadsheet;
using PivotTables = GemBox.Spreadsheet.PivotTables;
using Tables = GemBox.Spreadsheet.Tables;
using CalculationEngine = GemBox.Spreadsheet.CalculationEngine;

internal static class EnumMappings
{
    #region Classic

    /// <summary>
    /// Only the two labels that FormatViewType also produces are recognized; any other text,
    /// including null and the label FormatViewType gives for Normal, yields Normal.
    /// </summary>
    public static ViewType ParseViewType(string name)
    {
        if (name == StringTable.GetLabel(-535070363))
            return ViewType.PageBreakPreview;
        if (name == StringTable.GetLabel(-535070580))
            return ViewType.PageLayout;

        return ViewType.Normal;
    }

    /// <summary>
    /// Normal and any value outside the two named cases share the default label, which
    /// ParseViewType does not test for and so reads back as Normal.
    /// </summary>
    public static string FormatViewType(ViewType viewType)
    {
        switch (viewType)
        {
            case ViewType.PageBreakPreview: return StringTable.GetLabel(-535070363);
            case ViewType.PageLayout: return StringTable.GetLabel(-535070580);
            default: return StringTable.GetLabel(-535371339);
        }
    }

    #endregion

    #region PivotTables

    /// <summary>
    /// Maps each of the four source types to its label; any other value, such as an out-of-range
    /// integer cast to the enum, throws the SpreadsheetException built by CreateEnumError instead
    /// of returning a fallback.
    /// </summary>
    public static string FormatPivotCacheSourceType(PivotTables.PivotCacheSourceType type)
    {
        switch (type)
        {
            case PivotTables.PivotCacheSourceType.Consolidation: return StringTable.GetLabel(-535070531);
            case PivotTables.PivotCacheSourceType.External: return StringTable.GetLabel(-535070559);
            case PivotTables.PivotCacheSourceType.Scenario: return StringTable.GetLabel(-535070512);
            case PivotTables.PivotCacheSourceType.Worksheet: return StringTable.GetLabel(-535626133);
            default: throw CreateEnumError(type);
        }
    }

    /// <summary>
    /// Covers eleven calculation types. Sum, Count, Max, Min, Product, StdDev and Var use the same
    /// label ids as FormatDataFunction, so those texts are identical across both mappings, while
    /// Average, CountNums, StdDevp and Varp use ids that differ from it; an unlisted value throws
    /// via CreateEnumError.
    /// </summary>
    public static string FormatCalculationType(PivotTables.PivotFieldCalculationType type)
    {
        switch (type)
        {
            case PivotTables.PivotFieldCalculationType.Sum: return StringTable.GetLabel(-535373688);
            case PivotTables.PivotFieldCalculationType.Count: return StringTable.GetLabel(-535581122);
            case PivotTables.PivotFieldCalculationType.Average: return StringTable.GetLabel(-535070513);
            case PivotTables.PivotFieldCalculationType.Max: return StringTable.GetLabel(-535384795);
            case PivotTables.PivotFieldCalculationType.Min: return StringTable.GetLabel(-535578389);
            case PivotTables.PivotFieldCalculationType.Product: return StringTable.GetLabel(-535594885);
            case PivotTables.PivotFieldCalculationType.CountNums: return StringTable.GetLabel(-535070485);
            case PivotTables.PivotFieldCalculationType.StdDev: return StringTable.GetLabel(-535090078);
            case PivotTables.PivotFieldCalculationType.StdDevp: return StringTable.GetLabel(-535070467);
            case PivotTables.PivotFieldCalculationType.Var: return StringTable.GetLabel(-535365990);
            case PivotTables.PivotFieldCalculationType.Varp: return StringTable.GetLabel(-535070693);
            default: throw CreateEnumError(type);
        }
    }

    /// <summary>
    /// True for the display formats that are computed relative to other items. Difference, Percent
    /// and RunTotal are not in this set.
    /// </summary>
    public static bool IsComputedDisplayFormat(PivotTables.PivotFieldDisplayFormat type)
    {
        // Normal, Index, PercentageOfDifference, PercentageOfColumn, PercentageOfRow and
        // PercentageOfTotal also return false, as does any undefined value.
        switch (type)
        {
            case PivotTables.PivotFieldDisplayFormat.PercentageOfRunningTotal:
            case PivotTables.PivotFieldDisplayFormat.PercentageOfParent:
            case PivotTables.PivotFieldDisplayFormat.PercentageOfParentColumn:
            case PivotTables.PivotFieldDisplayFormat.PercentageOfParentRow:
            case PivotTables.PivotFieldDisplayFormat.RankAscending:
            case PivotTables.PivotFieldDisplayFormat.RankDecending:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Checks fifteen labels in turn and returns at the first match; each label id is the one
    /// FormatDisplayFormat emits for the same value, so formatting and then parsing returns every
    /// named value unchanged. Text that matches none, including null, is read as Normal instead of
    /// failing.
    /// </summary>
    public static PivotTables.PivotFieldDisplayFormat ParseDisplayFormat(string type)
    {
        if (type == StringTable.GetLabel(-535371339)) return PivotTables.PivotFieldDisplayFormat.Normal;
        if (type == StringTable.GetLabel(-535070698)) return PivotTables.PivotFieldDisplayFormat.Difference;
        if (type == StringTable.GetLabel(-535622161)) return PivotTables.PivotFieldDisplayFormat.Index;
        if (type == StringTable.GetLabel(-535601105)) return PivotTables.PivotFieldDisplayFormat.Percent;
        if (type == StringTable.GetLabel(-535070713)) return PivotTables.PivotFieldDisplayFormat.PercentageOfDifference;
        if (type == StringTable.GetLabel(-535070679)) return PivotTables.PivotFieldDisplayFormat.PercentageOfColumn;
        if (type == StringTable.GetLabel(-535070628)) return PivotTables.PivotFieldDisplayFormat.PercentageOfRow;
        if (type == StringTable.GetLabel(-535070641)) return PivotTables.PivotFieldDisplayFormat.PercentageOfTotal;
        if (type == StringTable.GetLabel(-535069799)) return PivotTables.PivotFieldDisplayFormat.RunTotal;
        if (type == StringTable.GetLabel(-535069816)) return PivotTables.PivotFieldDisplayFormat.PercentageOfParent;
        if (type == StringTable.GetLabel(-535069762)) return PivotTables.PivotFieldDisplayFormat.PercentageOfParentColumn;
        if (type == StringTable.GetLabel(-535069785)) return PivotTables.PivotFieldDisplayFormat.PercentageOfParentRow;
        if (type == StringTable.GetLabel(-535069760)) return PivotTables.PivotFieldDisplayFormat.PercentageOfRunningTotal;
        if (type == StringTable.GetLabel(-535069716)) return PivotTables.PivotFieldDisplayFormat.RankAscending;
        if (type == StringTable.GetLabel(-535070604)) return PivotTables.PivotFieldDisplayFormat.RankDecending;

        return PivotTables.PivotFieldDisplayFormat.Normal;
    }

    /// <summary>
    /// The default branch reuses the Normal label, so an undefined value that is written out parses
    /// back as Normal.
    /// </summary>
    public static string FormatDisplayFormat(PivotTables.PivotFieldDisplayFormat type)
    {
        switch (type)
        {
            case PivotTables.PivotFieldDisplayFormat.Normal: return StringTable.GetLabel(-535371339);
            case PivotTables.PivotFieldDisplayFormat.Difference: return StringTable.GetLabel(-535070698);
            case PivotTables.PivotFieldDisplayFormat.Index: return StringTable.GetLabel(-535622161);
            case PivotTables.PivotFieldDisplayFormat.Percent: return StringTable.GetLabel(-535601105);
            case PivotTables.PivotFieldDisplayFormat.PercentageOfDifference: return StringTable.GetLabel(-535070713);
            case PivotTables.PivotFieldDisplayFormat.PercentageOfColumn: return StringTable.GetLabel(-535070679);
            case PivotTables.PivotFieldDisplayFormat.PercentageOfRow: return StringTable.GetLabel(-535070628);
            case PivotTables.PivotFieldDisplayFormat.PercentageOfTotal: return StringTable.GetLabel(-535070641);
            case PivotTables.PivotFieldDisplayFormat.RunTotal: return StringTable.GetLabel(-535069799);
            case PivotTables.PivotFieldDisplayFormat.PercentageOfParent: return StringTable.GetLabel(-535069816);
            case PivotTables.PivotFieldDisplayFormat.PercentageOfParentColumn: return StringTable.GetLabel(-535069762);
            case PivotTables.PivotFieldDisplayFormat.PercentageOfParentRow: return StringTable.GetLabel(-535069785);
            case PivotTables.PivotFieldDisplayFormat.PercentageOfRunningTotal: return StringTable.GetLabel(-535069760);
            case PivotTables.PivotFieldDisplayFormat.RankAscending: return StringTable.GetLabel(-535069716);
            case PivotTables.PivotFieldDisplayFormat.RankDecending: return StringTable.GetLabel(-535070604);
            default: return StringTable.GetLabel(-535371339);
        }
    }

    #endregion

    #region Tables

    /// <summary>
    /// Ten labels, with the same ids FormatTotalsRowFunction writes; unrecognized text maps to
    /// Custom rather than None, so only the exact None label yields None.
    /// </summary>
    public static Tables.TotalsRowFunction ParseTotalsRowFunction(string type)
    {
        if (type == StringTable.GetLabel(-535070513)) return Tables.TotalsRowFunction.Average;
        if (type == StringTable.GetLabel(-535581122)) return Tables.TotalsRowFunction.Count;
        if (type == StringTable.GetLabel(-535070485)) return Tables.TotalsRowFunction.CountNumber;
        if (type == StringTable.GetLabel(-535543104)) return Tables.TotalsRowFunction.Custom;
        if (type == StringTable.GetLabel(-535384795)) return Tables.TotalsRowFunction.Max;
        if (type == StringTable.GetLabel(-535578389)) return Tables.TotalsRowFunction.Min;
        if (type == StringTable.GetLabel(-535672395)) return Tables.TotalsRowFunction.None;
        if (type == StringTable.GetLabel(-535090078)) return Tables.TotalsRowFunction.StdDev;
        if (type == StringTable.GetLabel(-535373688)) return Tables.TotalsRowFunction.Sum;
        if (type == StringTable.GetLabel(-535365990)) return Tables.TotalsRowFunction.Var;

        return Tables.TotalsRowFunction.Custom;
    }

    /// <summary>
    /// An undefined value is written with the Custom label, which matches the fallback in
    /// ParseTotalsRowFunction.
    /// </summary>
    public static string FormatTotalsRowFunction(Tables.TotalsRowFunction type)
    {
        switch (type)
        {
            case Tables.TotalsRowFunction.Average: return StringTable.GetLabel(-535070513);
            case Tables.TotalsRowFunction.Count: return StringTable.GetLabel(-535581122);
            case Tables.TotalsRowFunction.CountNumber: return StringTable.GetLabel(-535070485);
            case Tables.TotalsRowFunction.Custom: return StringTable.GetLabel(-535543104);
            case Tables.TotalsRowFunction.Max: return StringTable.GetLabel(-535384795);
            case Tables.TotalsRowFunction.Min: return StringTable.GetLabel(-535578389);
            case Tables.TotalsRowFunction.None: return StringTable.GetLabel(-535672395);
            case Tables.TotalsRowFunction.StdDev: return StringTable.GetLabel(-535090078);
            case Tables.TotalsRowFunction.Sum: return StringTable.GetLabel(-535373688);
            case Tables.TotalsRowFunction.Var: return StringTable.GetLabel(-535365990);
            default: return StringTable.GetLabel(-535543104);
        }
    }

    #endregion

    #region Pivot data functions

    /// <summary>
    /// Unlike the display-format and totals-row parsers, this one has no fallback: fifteen labels
    /// are tried in order and anything else throws. Count, Max, Min, Product, StdDev, Sum and Var
    /// share ids with FormatCalculationType, while Average, CountA, StdDevP and VarP use ids of
    /// their own.
    /// </summary>
    public static PivotAggregateFunction ParseDataFunction(string type)
    {
        if (type == StringTable.GetLabel(-535069936)) return PivotAggregateFunction.Average;
        if (type == StringTable.GetLabel(-535718975)) return PivotAggregateFunction.Blank;
        if (type == StringTable.GetLabel(-535581122)) return PivotAggregateFunction.Count;
        if (type == StringTable.GetLabel(-535069946)) return PivotAggregateFunction.CountA;
        if (type == StringTable.GetLabel(-535608184)) return PivotAggregateFunction.Data;
        if (type == StringTable.GetLabel(-535799459)) return PivotAggregateFunction.Default;
        if (type == StringTable.GetLabel(-535069942)) return PivotAggregateFunction.Grand;
        if (type == StringTable.GetLabel(-535384795)) return PivotAggregateFunction.Max;
        if (type == StringTable.GetLabel(-535578389)) return PivotAggregateFunction.Min;
        if (type == StringTable.GetLabel(-535594885)) return PivotAggregateFunction.Product;
        if (type == StringTable.GetLabel(-535090078)) return PivotAggregateFunction.StdDev;
        if (type == StringTable.GetLabel(-535069906)) return PivotAggregateFunction.StdDevP;
        if (type == StringTable.GetLabel(-535373688)) return PivotAggregateFunction.Sum;
        if (type == StringTable.GetLabel(-535365990)) return PivotAggregateFunction.Var;
        if (type == StringTable.GetLabel(-535069901)) return PivotAggregateFunction.VarP;

        // The text passed to the exception is the label followed by the rejected input; for null
        // input the concatenation yields just the label.
        throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535069860) + type);
    }

    /// <summary>
    /// Mirrors ParseDataFunction id for id, so each of the fifteen values round-trips; an undefined
    /// value, for example one cast from the integer 99, throws with its ToString text, here 99,
    /// appended.
    /// </summary>
    public static string FormatDataFunction(PivotAggregateFunction type)
    {
        switch (type)
        {
            case PivotAggregateFunction.Average: return StringTable.GetLabel(-535069936);
            case PivotAggregateFunction.Blank: return StringTable.GetLabel(-535718975);
            case PivotAggregateFunction.Count: return StringTable.GetLabel(-535581122);
            case PivotAggregateFunction.CountA: return StringTable.GetLabel(-535069946);
            case PivotAggregateFunction.Data: return StringTable.GetLabel(-535608184);
            case PivotAggregateFunction.Default: return StringTable.GetLabel(-535799459);
            case PivotAggregateFunction.Grand: return StringTable.GetLabel(-535069942);
            case PivotAggregateFunction.Max: return StringTable.GetLabel(-535384795);
            case PivotAggregateFunction.Min: return StringTable.GetLabel(-535578389);
            case PivotAggregateFunction.Product: return StringTable.GetLabel(-535594885);
            case PivotAggregateFunction.StdDev: return StringTable.GetLabel(-535090078);
            case PivotAggregateFunction.StdDevP: return StringTable.GetLabel(-535069906);
            case PivotAggregateFunction.Sum: return StringTable.GetLabel(-535373688);
            case PivotAggregateFunction.Var: return StringTable.GetLabel(-535365990);
            case PivotAggregateFunction.VarP: return StringTable.GetLabel(-535069901);
            default: throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535069860) + type.ToString());
        }
    }

    #endregion

    /// <summary>
    /// Strict in both directions: three labels are accepted, and any other text, including null,
    /// throws with the input appended to the shared error label.
    /// </summary>
    public static CalculationEngine.CalculationMode ParseCalculationMode(string calcModeString)
    {
        if (calcModeString == StringTable.GetLabel(-535804490)) return CalculationEngine.CalculationMode.Automatic;
        if (calcModeString == StringTable.GetLabel(-535069839)) return CalculationEngine.CalculationMode.AutomaticNoTable;
        if (calcModeString == StringTable.GetLabel(-535069853)) return CalculationEngine.CalculationMode.Manual;

        throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535070064) + calcModeString);
    }

    /// <summary>
    /// Uses the same three ids as ParseCalculationMode, so each mode round-trips; an undefined mode
    /// throws with the same message prefix.
    /// </summary>
    public static string FormatCalculationMode(CalculationEngine.CalculationMode mode)
    {
        switch (mode)
        {
            case CalculationEngine.CalculationMode.Automatic: return StringTable.GetLabel(-535804490);
            case CalculationEngine.CalculationMode.AutomaticNoTable: return StringTable.GetLabel(-535069839);
            case CalculationEngine.CalculationMode.Manual: return StringTable.GetLabel(-535069853);
            default: throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535070064) + mode.ToString());
        }
    }

    /// <summary>
    /// Maps eight picture formats to labels; any other value gets the same label as Png, so an
    /// unknown format is written as if it were Png.
    /// </summary>
    public static string FormatPictureFormat(ExcelPictureFormat pictureFormat)
    {
        switch (pictureFormat)
        {
            case ExcelPictureFormat.Jpeg: return StringTable.GetLabel(-535589410);
            case ExcelPictureFormat.Png: return StringTable.GetLabel(-535588256);
            case ExcelPictureFormat.Tiff: return StringTable.GetLabel(-535585335);
            case ExcelPictureFormat.Gif: return StringTable.GetLabel(-535590709);
            case ExcelPictureFormat.Emf: return StringTable.GetLabel(-535716404);
            case ExcelPictureFormat.Wmf: return StringTable.GetLabel(-535716390);
            case ExcelPictureFormat.Bmp: return StringTable.GetLabel(-535591608);
            case ExcelPictureFormat.Ico: return StringTable.GetLabel(-535359660);
            default: return StringTable.GetLabel(-535588256);
        }
    }

    /// <summary>
    /// Non-absolute strings and non-file URIs come back unchanged. For file URIs the LocalPath
    /// is returned.
    /// </summary>
    public static string ToLocalPathIfFile(string hyperlinkAddress)
    {
        // TryCreate fails on relative text and on null, so both are returned as given.
        if (!Uri.TryCreate(hyperlinkAddress, UriKind.Absolute, out Uri uri) || !uri.IsFile)
            return hyperlinkAddress;

        return uri.LocalPath;
    }

    /// <summary>
    /// Produces a URI string for a hyperlink: text that parses as an absolute URI is kept, except
    /// that a file URI lacking the label prefix has it prepended; text that does not parse is
    /// treated as a file path, resolved by Path.GetFullPath against the current directory and
    /// prefixed. For example, a relative docs\a.xlsx becomes the label followed by the current
    /// directory joined with docs\a.xlsx.
    /// </summary>
    public static string ToFileUri(string hyperlinkAddress)
    {
        if (Uri.TryCreate(hyperlinkAddress, UriKind.Absolute, out Uri uri))
        {
            // The ordinal StartsWith check stops an address that already carries the prefix from
            // getting it twice; an absolute local path that Uri accepts as a file URI, such as a
            // drive-letter path, does not start with the prefix and so gets it, while non-file
            // absolute URIs are returned untouched.
            return uri.IsFile && !hyperlinkAddress.StartsWith(StringTable.GetLabel(-535399321), StringComparison.Ordinal) ?
                StringTable.GetLabel(-535399321) + hyperlinkAddress : hyperlinkAddress;
        }
        else
        {
            // Path.GetFullPath throws for null, so null input fails here instead of returning.
            return StringTable.GetLabel(-535399321) + Path.GetFullPath(hyperlinkAddress);
        }
    }

    #region Exception thrower

    /// <summary>
    /// Builds the exception without throwing it, so callers write throw CreateEnumError(value). The
    /// value's text comes from Convert.ToString with the invariant culture, so an enum gives its
    /// member name, or its number when undefined, for example 99.
    /// </summary>
    public static SpreadsheetException CreateEnumError<T>(T value)
    {
        return CreateEnumErrorFromText<T>(Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The type name comes from the generic argument T as fixed at the call site, for example
    /// PivotCacheSourceType for the call in FormatPivotCacheSourceType.
    /// </summary>
    public static SpreadsheetException CreateEnumErrorFromText<T>(string enumValue)
    {
        return CreateError(typeof(T).Name, enumValue);
    }

    public static SpreadsheetException CreateError(string enumName, string enumValue)
    {
        // The label is used as a composite format with the type name as argument 0 and the value
        // text as argument 1, formatted with the invariant culture.
        return new SpreadsheetException(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535070026), enumName, enumValue));
    }

    #endregion
}
