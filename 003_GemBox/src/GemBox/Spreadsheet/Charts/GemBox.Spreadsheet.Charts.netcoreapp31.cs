/*
 * Line and scatter charts each get a sealed series collection whose CreateItem builds a new
 * series. The collection casts the chart from axlq to its own chart type. When that chart's axqp
 * is set, the new series' axhu takes the chart's __n9a215e54a51fef486a421cd5 result.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		internal LineChartSeriesCollection( LineChart chart ) : base( chart ) { }

		internal LineChart GetLineChart() => (LineChart) axlq();

		protected override LineChartSeries CreateItem()
		{
			var series = new LineChartSeries();

			// The null-conditional leaves axhu at its default when axlq yields null, instead of
			// throwing.
			if (GetLineChart()?.axqp != null)
			{
				series.axhu = GetLineChart().__n9a215e54a51fef486a421cd5();
			}

			return series;
		}
	}

	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		internal ScatterChartSeriesCollection( ScatterChart chart ) : base( chart ) { }

		internal ScatterChart GetScatterChart() => (ScatterChart) axlq();

		protected override ScatterChartSeries CreateItem()
		{
			var series = new ScatterChartSeries();

			if (GetScatterChart()?.axqp != null)
			{
				series.axhu = GetScatterChart().__n9a215e54a51fef486a421cd5();
			}

			return series;
		}
	}
}
