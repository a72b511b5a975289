/*
 * Applies the same series-creation pattern to scatter charts, so a new ScatterChartSeries gets
 * blst from the owning chart only when that chart's bmfk is non-null.
 */
using GemBox.Spreadsheet;

namespace GemBox.Spreadsheet.Charts;

public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
{
	internal ScatterChartSeriesCollection(ScatterChart chart)
		: base(chart)
	{
	}

	internal ScatterChart GetChart()
	{
		// The cast throws InvalidCastException if blym returns anything other than a ScatterChart.
		return (ScatterChart)blym();
	}

	protected override ScatterChartSeries CreateItem()
	{
		ScatterChartSeries series = new ScatterChartSeries();
		if (GetChart()?.bmfk != null)
		{
			series.blst = GetChart().__n9c3a03b6aef093ce059f2182();
		}
		return series;
	}
}
