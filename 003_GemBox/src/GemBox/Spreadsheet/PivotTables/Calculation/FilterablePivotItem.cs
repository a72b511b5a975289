/*
 * Adapts one pivot item to the filterable-content interface, so that filters can read its cache
 * value as text, date, number, boolean or error code. Each typed property checks which kind of
 * value the item's cache item holds. It returns null when that kind does not match, so a filter
 * only needs to test for null. Dates and numbers convert into each other through the serial-date
 * encoding, following the workbook's 1904 date setting taken from the shared context.
 */
using System;
using GemBox.Spreadsheet.NumberFormatParser;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
    internal class FilterablePivotItem : IFilterableContent
    {
        private readonly PivotItem pivotItem;
        private readonly PivotTableContext pivotTableContext;

        public FilterablePivotItem(PivotItem pivotItem, PivotTableContext pivotTableContext)
        {
            this.pivotItem = pivotItem;
            this.pivotTableContext = pivotTableContext;
        }

        /// <summary>
        /// This is null when the context's Format returns null. An empty or "General" format gives
        /// the raw value's own ToString text.
        /// </summary>
        public string FormattedOrNullValue
        {
            get => pivotTableContext.Format(pivotItem)?.ToString();
        }

        public DateTime? DateTimeOrNullValue
        {
            get
            {
                // A numeric value is decoded as a serial date, so a number item also answers date
                // filters.
                switch (pivotItem.CacheItem.Value)
                {
                    case PivotCacheNumericValue numericValue:
                        return Utilities.GetDecodedDateTime(numericValue.Value, pivotTableContext.Use1904DateTime);
                    case PivotCacheDateTimeValue dateTimeValue:
                        return dateTimeValue.Value;
                    default:
                        return null;
                }
            }
        }

        public double? DoubleOrNullValue
        {
            get
            {
                switch (pivotItem.CacheItem.Value)
                {
                    case PivotCacheDateTimeValue dateTimeValue:
                        return Utilities.GetEncodedDateTime(dateTimeValue.Value, pivotTableContext.Use1904DateTime);
                    case PivotCacheNumericValue numericValue:
                        return numericValue.Value;
                    default:
                        return null;
                }
            }
        }

        public string StringOrNullValue
        {
            get
            {
                if (pivotItem.CacheItem.Value is PivotCacheCharacterValue characterValue)
                    return characterValue.Value;
                return null;
            }
        }

        public bool? BooleanOrNullValue
        {
            get
            {
                if (pivotItem.CacheItem.Value is PivotCacheBooleanValue booleanValue)
                    return booleanValue.Value;
                return null;
            }
        }

        public int? ErrorTypeOrNullValue
        {
            get
            {
                // Error codes are stored as character values. A positive error type marks the text
                // as an error; any other text gives null.
                if (pivotItem.CacheItem.Value is PivotCacheCharacterValue stringValue)
                {
                    if (Utilities.GetErrorType(stringValue.Value) > 0)
                        return Utilities.GetErrorType(stringValue.Value);
                }

                return null;
            }
        }
    }
}
