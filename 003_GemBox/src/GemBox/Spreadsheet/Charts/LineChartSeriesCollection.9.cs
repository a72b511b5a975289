namespace GemBox.Spreadsheet.Charts;
/// <summary>
/// Represents a line series collection in a <see cref="LineChart"/>.
/// </summary>
public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
{
	internal LineChartSeriesCollection(LineChart chart)
		: base(chart)
	{
	}
	internal LineChart GetChart()
	{
		// Cast cannot fail for a collection built by this constructor, which only accepts a
		// LineChart.
		return (LineChart)bmju();
	}
	protected override LineChartSeries CreateItem()
	{
		var series = new LineChartSeries();
		// The null-conditional covers a collection with no chart; a chart whose bmra is null
		// leaves the series' bmef unset.
		if (GetChart()?.bmra != null)
		{
			series.bmef = GetChart().__n9c3a03b6aef093ce059f2182();
		}
		return series;
	}
}
