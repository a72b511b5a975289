/*
 * Creates series for a scatter chart's collection, giving each new series the owning chart's
 * internal flags when the chart has them.
 */
namespace GemBox.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a collection of <see cref="ScatterChartSeries"/> instances.
    /// </summary>
    public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
    {
        internal ScatterChartSeriesCollection(ScatterChart chart) : base(chart) { }

        /// <summary>
        /// The constructor hands a ScatterChart to the base, which is the type this cast expects.
        /// </summary>
        internal new ScatterChart Owner => (ScatterChart)base.Owner;

        /// <inheritdoc />
        protected override ScatterChartSeries CreateItem()
        {
            var item = new ScatterChartSeries();
            if (Owner?.InternalFlags != null)
                item.InternalFlags = Owner.InternalFlags;
            return item;
        }
    }
}
