/*
 * Collection of line-chart series that builds each new series and, when its chart has bcrv set,
 * gives it a value taken from that chart.
 */
namespace GemBox.Spreadsheet.Charts
{
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<global::GemBox.Spreadsheet.Charts.LineChartSeries>
	{
		internal LineChartSeriesCollection(global::GemBox.Spreadsheet.Charts.LineChart chart) : base(chart)
		{
		}
		internal global::GemBox.Spreadsheet.Charts.LineChart GetLineChart()
		{
			return (global::GemBox.Spreadsheet.Charts.LineChart)bcls();
		}
		protected override global::GemBox.Spreadsheet.Charts.LineChartSeries CreateItem()
		{
			global::GemBox.Spreadsheet.Charts.LineChartSeries series = new global::GemBox.Spreadsheet.Charts.LineChartSeries();
			// The null-conditional check skips the assignment when the chart or its bcrv is null.
			if (GetLineChart()?.bcrv != null)
			{
				series.bchy = GetLineChart().__n463e1ccb700ae1c10f61b4eb();
			}
			return series;
		}
	}
}
