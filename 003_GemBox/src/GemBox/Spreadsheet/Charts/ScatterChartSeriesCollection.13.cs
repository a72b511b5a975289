/*
 * Holds the series of one scatter chart, given at construction, and builds each new series through
 * CreateItem.
 */
namespace GemBox.Spreadsheet.Charts
{
    /// <summary>Represents a collection of <see cref="ScatterChartSeries"/> objects.</summary>
    public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
    {
		internal ScatterChartSeriesCollection(ScatterChart chart)
            : base(chart)
		{
		}

		internal ScatterChart GetScatterChart()
		{
			return (ScatterChart)bcir();
		}

		protected override ScatterChartSeries CreateItem()
		{
            var series = new ScatterChartSeries();
			// A new series takes its bcew from the chart only when the chart exists and its bcoo
			// is set; otherwise bcew stays as constructed.
			if (GetScatterChart()?.bcoo != null)
				series.bcew = GetScatterChart().__n9ab8b579eef9ed3d29523120();

			return series;
		}
    }
}
