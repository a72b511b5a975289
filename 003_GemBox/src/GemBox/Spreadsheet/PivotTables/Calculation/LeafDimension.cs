/*
 * Forms the innermost level of a dimension chain: it keeps the cache records routed to it and
 * aggregates a data field over them on request. It has no child dimension and contributes one
 * empty vector builder, so it ends both the chain walk and vector iteration.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet.PivotTables.Calculation.Aggregators;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
    internal class LeafDimension : IDimension
    {
        private readonly PivotTableContext pivotTableContext;
        private IList<PivotCacheRecord> records = new List<PivotCacheRecord>();

        public LeafDimension(PivotTableContext pivotTableContext)
        {
            this.pivotTableContext = pivotTableContext;
        }

        public void Add(PivotCacheRecord record)
        {
            records.Add(record);
        }

        public bool IsEmpty
        {
            get => records.Count == 0;
        }

        /// <summary>
        /// A fresh aggregation is created on every call, so no result is kept between calls.
        /// Records rejected by the filter, or with no item for the data field's cache field, are
        /// skipped. The vector must have no dimensions left when it reaches this level.
        /// </summary>
        public IAggregationFunction GetValue(Vector vector, System.Predicate<PivotCacheRecord> recordFilter = null)
        {
            if (vector.Dimensions.Count > 0)
                throw new System.ArgumentException("Invalid dimension count");

            var aggregation = vector.Aggregation.Create();
            foreach (var record in records)
            {
                if (recordFilter == null || recordFilter(record))
                {
                    var item = pivotTableContext.PivotCacheItemProvider.GetItem(record, vector.DataField.CacheField);
                    if (item != null)
                        aggregation.Push(item);
                }
            }

            return aggregation;
        }

        public IEnumerable<VectorBuilder> IterateVectorBuilders()
        {
            yield return new VectorBuilder();
        }

        public IDimension NextDimensionTemplate
        {
            get => null;
        }

        public IDimension FindDimensionMatchingField(PivotField pivotField, Vector vector)
        {
            return null;
        }
    }
}
