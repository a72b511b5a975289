/*
 * Collection of scatter-chart series: CreateItem builds each new series and copies a value from
 * the owning chart into it only when that chart and its bcrv are non-null.
 */
namespace GemBox.Spreadsheet.Charts
{
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<global::GemBox.Spreadsheet.Charts.ScatterChartSeries>
	{
		internal ScatterChartSeriesCollection(global::GemBox.Spreadsheet.Charts.ScatterChart chart) : base(chart)
		{
		}
		internal global::GemBox.Spreadsheet.Charts.ScatterChart GetScatterChart()
		{
			// The explicit cast throws InvalidCastException if bcls() returns a non-null object of
			// another type.
			return (global::GemBox.Spreadsheet.Charts.ScatterChart)bcls();
		}
		protected override global::GemBox.Spreadsheet.Charts.ScatterChartSeries CreateItem()
		{
			global::GemBox.Spreadsheet.Charts.ScatterChartSeries series = new global::GemBox.Spreadsheet.Charts.ScatterChartSeries();
			if (GetScatterChart()?.bcrv != null)
			{
				series.bchy = GetScatterChart().__n463e1ccb700ae1c10f61b4eb();
			}
			return series;
		}
	}
}
