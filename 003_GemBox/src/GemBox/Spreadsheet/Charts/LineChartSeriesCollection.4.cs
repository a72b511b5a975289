/*
 * Holds the series of a line chart, owned by that chart.
 */
using System.IO.Compression;

namespace GemBox.Spreadsheet.Charts;

public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
{
	internal LineChartSeriesCollection(LineChart owner) : base(owner)
	{
	}

	internal LineChart GetOwnerChart()
	{
		return (LineChart) GetOwnerCore();
	}

	protected override LineChartSeries CreateItem()
	{
		var item = new LineChartSeries();

		// With no owner, or no radar style set, the new series gets no marker.
		if (GetOwnerChart()?.RadarStyle != null)
			item.Marker = GetOwnerChart().CreateMarker();

		return item;
	}
}
