/*
 * Creates line chart series for a collection tied to a LineChart, filling each new series'
 * Worksheet from the owning chart when that chart has a worksheet.
 */
using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of line chart series.
	/// </summary>
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		internal LineChartSeriesCollection(LineChart owner) : base(owner) { }

		internal new LineChart OwnerChart()
		{
			return (LineChart)base.OwnerChart();
		}

		protected override LineChartSeries CreateItem()
		{
			LineChartSeries newSeries = new LineChartSeries();

			// A null owner or a null worksheet leaves the new series' Worksheet unassigned.
			if (this.OwnerChart()?.worksheet != null)
				newSeries.Worksheet = this.OwnerChart().GetPlatformWbHack();
			return newSeries;
		}
	}
}
