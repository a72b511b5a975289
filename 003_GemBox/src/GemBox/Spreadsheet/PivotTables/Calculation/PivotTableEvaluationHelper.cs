/*
 * Translates pivot field subtotal settings into calculation types, and calculation types into
 * short display names. The first method expands a flags value into the individual types it
 * contains. The second gives the name text for one type.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
    internal static class PivotTableEvaluationHelper
    {
        /// <summary>
        /// Yields one type per set flag in a fixed order from Sum through Varp, regardless of how
        /// the flags were combined. Sum | Max yields Sum then Max, and a value with no flags set
        /// yields nothing. As an iterator, it runs the checks only while the result is enumerated.
        /// </summary>
        public static IEnumerable<PivotFieldCalculationType> GetCalculationTypes(PivotFieldSubtotalTypes pivotFieldSubtotalTypes)
        {
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.Sum) != 0)
                yield return PivotFieldCalculationType.Sum;
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.Count) != 0)
                yield return PivotFieldCalculationType.Count;
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.Average) != 0)
                yield return PivotFieldCalculationType.Average;
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.Max) != 0)
                yield return PivotFieldCalculationType.Max;
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.Min) != 0)
                yield return PivotFieldCalculationType.Min;
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.Product) != 0)
                yield return PivotFieldCalculationType.Product;
            // CountNums is a separate flag from Count, so setting both yields two entries.
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.CountNums) != 0)
                yield return PivotFieldCalculationType.CountNums;
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.StdDev) != 0)
                yield return PivotFieldCalculationType.StdDev;
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.StdDevp) != 0)
                yield return PivotFieldCalculationType.StdDevp;
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.Var) != 0)
                yield return PivotFieldCalculationType.Var;
            if ((pivotFieldSubtotalTypes & PivotFieldSubtotalTypes.Varp) != 0)
                yield return PivotFieldCalculationType.Varp;
        }

        /// <summary>
        /// Returns the name text for the type. CountNums returns the same text as Count, so two
        /// types can share a name. Any value outside the eleven listed cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string CalculationTypeToString(PivotFieldCalculationType calculationType)
        {
            switch (calculationType)
            {
                case PivotFieldCalculationType.Sum:
                    return "Sum";
                case PivotFieldCalculationType.Count:
                    return "Count";
                case PivotFieldCalculationType.Average:
                    return "Average";
                case PivotFieldCalculationType.Max:
                    return "Max";
                case PivotFieldCalculationType.Min:
                    return "Min";
                case PivotFieldCalculationType.Product:
                    return "Product";
                case PivotFieldCalculationType.CountNums:
                    return "Count";
                case PivotFieldCalculationType.StdDev:
                    return "StdDev";
                case PivotFieldCalculationType.StdDevp:
                    return "StdDevp";
                case PivotFieldCalculationType.Var:
                    return "Var";
                case PivotFieldCalculationType.Varp:
                    return "Varp";
                default:
                    throw new ArgumentOutOfRangeException(nameof(calculationType), calculationType, null);
            }
        }
    }
}
