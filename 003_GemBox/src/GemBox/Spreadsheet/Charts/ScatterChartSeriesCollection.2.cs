/*
 * Scatter-chart specialization of the generic series collection; new items are plain
 * ScatterChartSeries that may take bzze from the chart.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.Utilities;

namespace GemBox.Spreadsheet.Charts;

/// <summary>
/// Represents a collection of <see cref="T:GemBox.Spreadsheet.Charts.ScatterChartSeries" /> instances for a <see cref="T:GemBox.Spreadsheet.Charts.ScatterChart" />.
/// </summary>
public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
{
	internal ScatterChart GetScatterChart()
	{
		return (ScatterChart)(object)this.caem();
	}

	internal ScatterChartSeriesCollection(ScatterChart chart)
		: base(chart)
	{
	}

	protected override ScatterChartSeries CreateItem()
	{
		ScatterChartSeries series = new ScatterChartSeries();
		// The null-conditional access skips the copy when GetScatterChart returns null; the chart
		// is fetched again inside, so caem runs twice whenever the copy happens.
		if (GetScatterChart()?.cane != null)
		{
			series.bzze = GetScatterChart().__n3bb7e761b3d285f78636a0e6();
		}
		return series;
	}
}
