/*
 * Holds the series of a scatter chart and creates each new ScatterChartSeries. A new series gets
 * the owning chart's manager only when that chart has a chartBase.
 */
using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of <see cref="ScatterChartSeries"/> objects.
	/// </summary>
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		#region Constructor

		internal ScatterChartSeriesCollection(ScatterChart scatterChart)
			: base(scatterChart) { }

		#endregion

		#region helpers
		internal ScatterChart ScatterChart()
		{
			// Returns null rather than throwing when Chart() is not a ScatterChart.
			ScatterChart scatterChart = (ScatterChart)(Chart() as ScatterChart);
			return scatterChart;
		}
		#endregion

		#region CreateItem override

		protected override ScatterChartSeries CreateItem()
		{
			var ls = new ScatterChartSeries();

			// Both a null scatter chart and a null chartBase skip the manager assignment.
			if (ScatterChart()?.chartBase != null)
			{
				ls.manager = ScatterChart().Manager();
			}

			return ls;
		}
		#endregion
	}
}
