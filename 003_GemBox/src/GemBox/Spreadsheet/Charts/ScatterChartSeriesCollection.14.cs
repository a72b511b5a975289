/*
 * Creates scatter chart series, giving each new one the chart's default series settings when the
 * chart defines them.
 */
namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// A collection of scatter chart series.
	/// </summary>
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		internal ScatterChartSeriesCollection(ScatterChart chart) : base(chart)
		{
		}

		/// <summary>
		/// A null DefaultChart casts to null, and CreateItem's null-conditional check handles that
		/// case.
		/// </summary>
		internal ScatterChart GetScatterChart() => (ScatterChart)DefaultChart;

		protected override ScatterChartSeries CreateItem()
		{
			var item = new ScatterChartSeries();
			if (GetScatterChart()?.DefaultSeriesSettings != null)
				item.Settings = GetScatterChart().CloneDefaultSeriesSettings();

			return item;
		}
	}
}
