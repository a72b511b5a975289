/*
 * Collects a line chart's series; CreateItem builds each new LineChartSeries and sets its blst
 * from the chart only when the chart exists and its bmfk is set.
 */
using GemBox.Spreadsheet;

namespace GemBox.Spreadsheet.Charts;

public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
{
	internal LineChartSeriesCollection(LineChart chart)
		: base(chart)
	{
	}

	internal LineChart GetChart()
	{
		return (LineChart)blym();
	}

	protected override LineChartSeries CreateItem()
	{
		LineChartSeries series = new LineChartSeries();
		if (GetChart()?.bmfk != null)
		{
			series.blst = GetChart().__n9c3a03b6aef093ce059f2182();
		}
		return series;
	}
}
