/*
 * Creates line chart series, giving each new one the chart's default series settings when the
 * chart defines them.
 */
namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// A collection of line chart series.
	/// </summary>
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		internal LineChartSeriesCollection(LineChart chart) : base(chart)
		{
		}

		internal LineChart GetLineChart() => (LineChart)DefaultChart;

		protected override LineChartSeries CreateItem()
		{
			var item = new LineChartSeries();
			// With no chart or no default settings, the new series keeps the settings its
			// constructor gave it.
			if (GetLineChart()?.DefaultSeriesSettings != null)
				item.Settings = GetLineChart().CloneDefaultSeriesSettings();

			return item;
		}
	}
}
