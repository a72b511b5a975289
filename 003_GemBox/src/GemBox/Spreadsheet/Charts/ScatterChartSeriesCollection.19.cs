/*
 * Creates scatter chart series for a collection tied to a ScatterChart; each new series gets its
 * Worksheet from GetPlatformWbHack on the owning chart whenever that chart has a worksheet.
 */
using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of scatter chart series.
	/// </summary>
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		internal ScatterChartSeriesCollection(ScatterChart owner) : base(owner) { }

		internal new ScatterChart OwnerChart()
		{
			return (ScatterChart)base.OwnerChart();
		}

		protected override ScatterChartSeries CreateItem()
		{
			ScatterChartSeries newSeries = new ScatterChartSeries();

			// The null-conditional check covers both a missing owner and a missing worksheet,
			// leaving Worksheet unset.
			if (this.OwnerChart()?.worksheet != null)
				newSeries.Worksheet = this.OwnerChart().GetPlatformWbHack();
			return newSeries;
		}
	}
}
