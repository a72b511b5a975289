/*
 * Filters cache records by one page field before passing them to the next dimension in the chain.
 * A record passes only if its item for the page field is known, neither hidden nor missing, and
 * equal to the selected page item when one is set. The page field adds no level of its own to
 * vectors: values and vector builders come straight from the next dimension. Only a field lookup
 * for this page field stops here.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet.PivotTables.Calculation.Aggregators;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
    internal class PageFilterDimension : IDimension
    {
        private readonly PivotTableContext pivotTableContext;
        private readonly PivotField pageField;
        private readonly IDimension nextDimension;
        private readonly IDictionary<PivotCacheItem, PivotItem> cacheItemToItem = new Dictionary<PivotCacheItem, PivotItem>();

        public PageFilterDimension(PivotTableContext pivotTableContext, PivotField pageField,
            Func<IDimension> nextDimensionFactory)
        {
            this.pivotTableContext = pivotTableContext;
            this.pageField = pageField;
            // The factory is called twice, so the live child and the template are separate
            // instances; records are added only to the live one.
            this.nextDimension = nextDimensionFactory();
            this.NextDimensionTemplate = nextDimensionFactory();

            foreach (var item in this.pageField.PivotItems)
            {
                // If two items share a cache item, the later one wins.
                this.cacheItemToItem[item.CacheItem] = item;
            }
        }

        public void Add(PivotCacheRecord record)
        {
            var item = pivotTableContext.PivotCacheItemProvider.GetItem(record, this.pageField.CacheField);
            // Records whose value is empty or not among the field's items are dropped.
            if (item == null || !this.cacheItemToItem.ContainsKey(item))
                // Ignore
                return;

            var pivotItem = this.cacheItemToItem[item];
            if (pivotItem.Hidden || pivotItem.Missing)
                return;

            if (this.pageField.CurrentPageItem != null && this.pageField.CurrentPageItem != pivotItem)
                return;

            this.nextDimension.Add(record);
        }

        public bool IsEmpty
        {
            get => this.nextDimension.IsEmpty;
        }

        public IAggregationFunction GetValue(Vector vector, Predicate<PivotCacheRecord> recordFilter = null)
        {
            return this.nextDimension.GetValue(vector, recordFilter);
        }

        public IEnumerable<VectorBuilder> IterateVectorBuilders()
        {
            foreach (var builder in this.nextDimension.IterateVectorBuilders())
            {
                yield return builder;
            }
        }

        public IDimension NextDimensionTemplate { get; }

        public IDimension FindDimensionMatchingField(PivotField pivotField, Vector vector)
        {
            if (ReferenceEquals(this.pageField, pivotField))
                return this;
            return this.nextDimension.FindDimensionMatchingField(pivotField, vector);
        }
    }
}
