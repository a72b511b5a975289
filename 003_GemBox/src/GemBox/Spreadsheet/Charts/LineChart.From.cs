/*
 * Creates series for a line chart's collection, attaching the chart's plot area when it is
 * available.
 */
namespace GemBox.Spreadsheet.Charts
{
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		internal LineChartSeriesCollection(LineChart LineChart)
			: base(LineChart)
		{
		}

		internal LineChart GetLineChart()
		{
			return (LineChart)this.GetChart();
		}

		protected override LineChartSeries CreateItem()
		{
			var chartSeries = new LineChartSeries();
			// A null chart or a null container leaves the new series without a plot area.
			if (this.GetLineChart()?.container != null)
			{
				chartSeries.plotArea = this.GetLineChart().GetPlotArea();
			}

			return chartSeries;
		}
	}
}
