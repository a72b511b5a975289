/*
 * Holds the series of one line chart, given at construction, and builds each new series through
 * CreateItem.
 */
namespace GemBox.Spreadsheet.Charts
{
    /// <summary>Represents a collection of <see cref="LineChartSeries"/> objects.</summary>
    public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		internal LineChartSeriesCollection(LineChart chart)
            : base(chart)
		{
		}

		internal LineChart GetLineChart()
		{
			return (LineChart)bcir();
		}

		protected override LineChartSeries CreateItem()
		{
            var series = new LineChartSeries();
			// If bcir() returns null, the null-conditional skips seeding and bcew stays as the
			// LineChartSeries constructor left it.
			if (GetLineChart()?.bcoo != null)
				series.bcew = GetLineChart().__n9ab8b579eef9ed3d29523120();

			return series;
		}
    }
}
