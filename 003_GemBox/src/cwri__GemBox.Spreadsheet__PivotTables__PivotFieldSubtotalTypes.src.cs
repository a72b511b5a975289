/*
 * Turns a subtotal flag set into separate calculation types and maps each calculation type to a
 * label taken from StringTable. Enumerate checks the eleven flags in a fixed order and yields
 * lazily. ToCalcString covers the same eleven types and throws for any other value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.PivotTables;

internal static class PivotFieldSubtotalTypes_LinqBridge
{
    /// <summary>
    /// The output follows this check order, not the order of the bits. For example, Max|Sum yields
    /// Sum and then Max. A zero value yields nothing, and bits that match none of the eleven flags
    /// are ignored.
    /// </summary>
    public static IEnumerable<PivotFieldCalculationType> Enumerate(PivotFieldSubtotalTypes value)
    {
        if ((value & PivotFieldSubtotalTypes.Sum) != 0)
            yield return PivotFieldCalculationType.Sum;

        if ((value & PivotFieldSubtotalTypes.Count) != 0)
            yield return PivotFieldCalculationType.Count;

        if ((value & PivotFieldSubtotalTypes.Average) != 0)
            yield return PivotFieldCalculationType.Average;

        if ((value & PivotFieldSubtotalTypes.Max) != 0)
            yield return PivotFieldCalculationType.Max;

        if ((value & PivotFieldSubtotalTypes.Min) != 0)
            yield return PivotFieldCalculationType.Min;

        if ((value & PivotFieldSubtotalTypes.Product) != 0)
            yield return PivotFieldCalculationType.Product;

        if ((value & PivotFieldSubtotalTypes.CountNums) != 0)
            yield return PivotFieldCalculationType.CountNums;

        if ((value & PivotFieldSubtotalTypes.StdDev) != 0)
            yield return PivotFieldCalculationType.StdDev;

        if ((value & PivotFieldSubtotalTypes.StdDevp) != 0)
            yield return PivotFieldCalculationType.StdDevp;

        if ((value & PivotFieldSubtotalTypes.Var) != 0)
            yield return PivotFieldCalculationType.Var;

        if ((value & PivotFieldSubtotalTypes.Varp) != 0)
            yield return PivotFieldCalculationType.Varp;
    }

    /// <summary>
    /// Each case returns the label stored under its numeric key in StringTable.
    /// </summary>
    public static string ToCalcString(PivotFieldCalculationType value)
    {
        switch (value)
        {
            case PivotFieldCalculationType.Sum: return StringTable.GetLabel(-535044731);
            case PivotFieldCalculationType.Count: return StringTable.GetLabel(-535544591);
            case PivotFieldCalculationType.Average: return StringTable.GetLabel(-535044673);
            case PivotFieldCalculationType.Max: return StringTable.GetLabel(-535044691);
            case PivotFieldCalculationType.Min: return StringTable.GetLabel(-535044697);
            case PivotFieldCalculationType.Product: return StringTable.GetLabel(-535044655);
            case PivotFieldCalculationType.CountNums: return StringTable.GetLabel(-535544591);
            case PivotFieldCalculationType.StdDev: return StringTable.GetLabel(-535044657);
            case PivotFieldCalculationType.StdDevp: return StringTable.GetLabel(-535044612);
            case PivotFieldCalculationType.Var: return StringTable.GetLabel(-535044630);
            case PivotFieldCalculationType.Varp: return StringTable.GetLabel(-535044636);
            // A value outside the eleven cases, such as a cast integer, throws
            // ArgumentOutOfRangeException, with the parameter name also taken from StringTable.
            default: throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535044833), value, null);
        }
    }
}
