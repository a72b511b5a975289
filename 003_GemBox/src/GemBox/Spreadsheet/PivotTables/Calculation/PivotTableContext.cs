/*
 * Gathers the facts about one pivot table that the dimensions, filters and calculators share.
 * These are the row and column fields without the data field, where the data field sits, the cache
 * item provider and value formatting. Everything except the 1904 flag is computed once in the
 * constructor from copied lists, so later changes to the table's field lists are not seen.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
    internal class PivotTableContext
    {
        public PivotTable PivotTable { get; }

        public ReadOnlyCollection<PivotField> NonDataRowFields { get; }

        public ReadOnlyCollection<PivotField> NonDataColumnFields { get; }

        public IPivotCacheItemProvider PivotCacheItemProvider { get; }

        public bool AreDataInRowFields
        {
            get => this.AreDataExplicitlyInRowFields || this.AreDataImplicitlyInRowFields;
        }

        public bool AreDataExplicitlyInRowFields { get; }

        public bool AreDataImplicitlyInRowFields { get; }

        public bool AreDataInColumnFields
        {
            get => this.AreDataExplicitlyInColumnFields || this.AreDataImplicitlyInColumnFields;
        }

        public bool AreDataExplicitlyInColumnFields { get; }

        public bool AreDataImplicitlyInColumnFields { get; }

        public bool Use1904DateTime
        {
            get => this.PivotTable.ParentCollection.Worksheet.Parent.Use1904DateSystem;
        }

        public PivotTableContext(PivotTable pivotTable)
        {
            this.PivotTable = pivotTable;

            this.NonDataRowFields = new ReadOnlyCollection<PivotField>(pivotTable.RowFields
                .Where(field => field != pivotTable.DataPivotField).ToList());
            this.NonDataColumnFields = new ReadOnlyCollection<PivotField>(pivotTable.ColumnFields
                .Where(field => field != pivotTable.DataPivotField).ToList());

            this.AreDataExplicitlyInRowFields = pivotTable.RowFields.Contains(pivotTable.DataPivotField);
            this.AreDataExplicitlyInColumnFields =
                pivotTable.ColumnFields.Contains(pivotTable.DataPivotField);

            // Implicit placement applies only when the data field is in neither list. Rows empty
            // with columns [C] puts data implicitly in rows; rows [A] with columns empty, or both
            // lists empty, puts it in columns.
            this.AreDataImplicitlyInRowFields = !AreDataExplicitlyInRowFields && !AreDataExplicitlyInColumnFields &&
                                   pivotTable.RowFields.Count == 0 && pivotTable.ColumnFields.Count > 0;
            this.AreDataImplicitlyInColumnFields = !AreDataExplicitlyInRowFields && !AreDataExplicitlyInColumnFields &&
                                   !AreDataImplicitlyInRowFields;

            this.PivotCacheItemProvider = new SimplePivotCacheItemProvider(pivotTable);
        }

        public object Format(PivotItem pivotItem)
        {
            return Format(pivotItem.Value, pivotItem.PivotField.NumberFormat);
        }

        public object Format(object value, string format)
        {
            // An empty or "General" format, in any letter case, returns the value unformatted, so
            // the number 5 stays a number rather than text.
            if (string.IsNullOrEmpty(format) || format.ToLowerInvariant() == "general")
                return value;
            return NumberFormatParser.NumberFormatFactory.CreateFormattedValue(value, format,
                Use1904DateTime);
        }

        /// <summary>
        /// Enumerated lazily, so each call walks the table's current pivot filters again.
        /// </summary>
        public IEnumerable<Filter> Filters()
        {
            return this.PivotTable.Filter.PivotFilters.Select(pivotFilter => pivotFilter.Filter);
        }
    }
}
