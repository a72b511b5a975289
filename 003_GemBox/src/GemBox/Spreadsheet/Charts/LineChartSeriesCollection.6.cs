/*
 * Builds the series for one line chart; each new series takes a value from the chart's
 * __n463e1ccb700ae1c10f61b4eb only when the chart and its behm are both present.
 */
namespace GemBox.Spreadsheet.Charts
{
    public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
    {
        internal LineChartSeriesCollection(LineChart chart) : base(chart)
        {
        }

        internal LineChart Chart => (LineChart)base.bebe();

        protected override LineChartSeries CreateItem()
        {
            LineChartSeries item = new LineChartSeries();

            // If Chart or its behm is null, the series is returned without bdwj being set.
            if (Chart?.behm != null)
            {
                item.bdwj = Chart.__n463e1ccb700ae1c10f61b4eb();
            }

            return item;
        }
    }
}
