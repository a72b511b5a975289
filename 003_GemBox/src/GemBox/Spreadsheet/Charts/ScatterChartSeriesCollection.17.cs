/*
 * Builds scatter chart series on request: each new series gets bcrh from the chart that bcvc
 * returns, cast to ScatterChart, when that chart's bdaw is set.
 */
namespace GemBox.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a collection of <see cref="ScatterChartSeries"/> objects.
    /// </summary>
    public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
    {
        internal ScatterChartSeriesCollection(ScatterChart chart) : base(chart) { }

        internal ScatterChart GetChart() => (ScatterChart)bcvc();

        protected override ScatterChartSeries CreateItem()
        {
            var series = new ScatterChartSeries();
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
