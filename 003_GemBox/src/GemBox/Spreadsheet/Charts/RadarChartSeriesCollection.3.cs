/*
 * Radar-chart counterpart of the generic series collection, pairing a typed accessor for the
 * owning chart with a series factory.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.Utilities;

namespace GemBox.Spreadsheet.Charts;

/// <summary>
/// Represents a collection of <see cref="T:GemBox.Spreadsheet.Charts.RadarChartSeries" /> instances for a <see cref="T:GemBox.Spreadsheet.Charts.RadarChart" />.
/// </summary>
public sealed class RadarChartSeriesCollection : ChartSeriesCollection<RadarChartSeries>
{
	internal RadarChart GetRadarChart()
	{
		// The cast through object throws InvalidCastException if caem returns a non-RadarChart,
		// and yields null for null.
		return (RadarChart)(object)this.caem();
	}

	internal RadarChartSeriesCollection(RadarChart chart)
		: base(chart)
	{
	}

	protected override RadarChartSeries CreateItem()
	{
		RadarChartSeries series = new RadarChartSeries();
		if (GetRadarChart()?.cane != null)
		{
			series.bzze = GetRadarChart().__n3bb7e761b3d285f78636a0e6();
		}
		return series;
	}
}
