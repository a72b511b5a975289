/*
 * Creates series for a scatter chart's collection, attaching the chart's plot area when it is
 * available.
 */
namespace GemBox.Spreadsheet.Charts
{
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		internal ScatterChartSeriesCollection(ScatterChart ScatterChart)
			: base(ScatterChart)
		{
		}
		
		internal ScatterChart GetScatterChart()
		{
			return (ScatterChart)this.GetChart();
		}

		protected override ScatterChartSeries CreateItem()
		{
			var chartSeries = new ScatterChartSeries();
			// A null chart or a null container leaves the returned series without a plot area.
			if (this.GetScatterChart()?.container != null)
			{
				chartSeries.plotArea = this.GetScatterChart().GetPlotArea();
			}

			return chartSeries;
		}
	}
}
