/*
 * Creates line series for a collection tied to a line chart; each new series takes a value from
 * that chart only when the chart's bclc is not null.
 */
namespace GemBox.Spreadsheet.Charts
{
    public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
    {
        internal LineChartSeriesCollection(LineChart chart) : base(chart)
        {

        }

        internal LineChart OwnerLineChart()
        {
            return (LineChart)(object)this.bcfi();
        }

        protected override LineChartSeries CreateItem()
        {
            LineChartSeries series = new LineChartSeries();
            // With no owner or a null bclc, bcbn keeps whatever value the constructor gave it.
            if (OwnerLineChart()?.bclc != null)
            {
                series.bcbn = OwnerLineChart().__n2941d892d0d11df4492c8313();
            }

            return series;
        }
    }
}
