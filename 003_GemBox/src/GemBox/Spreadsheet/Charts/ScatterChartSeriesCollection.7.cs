namespace GemBox.Spreadsheet.Charts;
/// <summary>
/// Represents a scatter series collection in a <see cref="ScatterChart"/>.
/// </summary>
public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
{
	internal ScatterChartSeriesCollection(ScatterChart chart)
		: base(chart)
	{
	}
	internal ScatterChart GetChart()
	{
		// Safe cast only because the constructor accepts nothing but a ScatterChart.
		return (ScatterChart)bmju();
	}
	protected override ScatterChartSeries CreateItem()
	{
		var series = new ScatterChartSeries();
		// Without a chart, or with a null bmra, the new series keeps its default bmef.
		if (GetChart()?.bmra != null)
		{
			series.bmef = GetChart().__n9c3a03b6aef093ce059f2182();
		}
		return series;
	}
}
