/*
 * Returns a new ProductAggregationFunction on every Create call and reports the pivot cache field
 * it was built for; it keeps no other state.
 */
namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators
{
    using Caches;

    internal sealed class ProductAggregationFunctionFactory : IAggregationFunctionFactory
    {
        private readonly PivotCacheField field;

        public ProductAggregationFunctionFactory(PivotCacheField field) => this.field = field;

        public PivotCacheField Field => this.field;

        public IAggregationFunction Create() => new ProductAggregationFunction();
    }
}
