/*
 * Creates series for a line chart's collection, giving each new series the owning chart's internal
 * flags when the chart has them.
 */
namespace GemBox.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a collection of <see cref="LineChartSeries"/> instances.
    /// </summary>
    public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
    {
        internal LineChartSeriesCollection(LineChart chart) : base(chart) { }

        internal new LineChart Owner => (LineChart)base.Owner;

        /// <inheritdoc />
        protected override LineChartSeries CreateItem()
        {
            var item = new LineChartSeries();
            // A null owner or null flags leaves the new series with its default flags.
            if (Owner?.InternalFlags != null)
                item.InternalFlags = Owner.InternalFlags;
            return item;
        }
    }
}
