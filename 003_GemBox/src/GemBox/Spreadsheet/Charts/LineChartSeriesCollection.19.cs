/*
 * Builds line chart series on request: each new series gets bcrh from the chart that bcvc returns,
 * cast to LineChart, when that chart's bdaw is set.
 */
namespace GemBox.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a collection of <see cref="LineChartSeries"/> objects.
    /// </summary>
    public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
    {
        internal LineChartSeriesCollection(LineChart chart) : base(chart) { }

        internal LineChart GetChart() => (LineChart)bcvc();

        protected override LineChartSeries CreateItem()
        {
            var series = new LineChartSeries();
            // The null-conditional check covers both a null chart and a null bdaw, and leaves bcrh
            // at its default in either case.
            if (GetChart()?.bdaw != null)
            {
                series.bcrh = GetChart().__nc25726f04b6cb553289dbaab();
            }
            return series;
        }
    }
}
