/*
 * Returns the range as a single ReferenceRange when it is one, or when it is a one-member
 * MultiRange whose single range is a ReferenceRange; otherwise returns null.
 */
#nullable enable

using GemBox.CalculationEngine.Ranges;

namespace GemBox.Spreadsheet.CalculationEngine
{
    internal static class CalculationEngineExtensions
    {
        public static ReferenceRange? ToSingleReferenceRange(this IRange range)
        {
            if (range is ReferenceRange referenceRange)
                return referenceRange;

            if (range is MultiRange multiRange && multiRange.Ranges.Count == 1)
                return range.ToSingleRange() as ReferenceRange;

            return null;
        }
    }
}
