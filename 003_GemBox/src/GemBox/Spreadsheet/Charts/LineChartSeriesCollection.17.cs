/*
 * Holds the series of a line chart and creates each new LineChartSeries, giving it the owning
 * chart's manager when that chart has a chartBase.
 */
using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of <see cref="LineChartSeries"/> objects.
	/// </summary>
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		#region Constructor

		internal LineChartSeriesCollection(LineChart linechart) : base(linechart) { }

		#endregion

		#region Helper methods

		internal LineChart Linechart()
		{
			// The as-cast yields null when Chart() is not a LineChart, so this returns null
			// instead of throwing.
			LineChart linechart = (LineChart)(Chart() as LineChart);
			return linechart;
		}
		#endregion

		#region CreateItem override

		protected override LineChartSeries CreateItem()
		{
			var ls = new LineChartSeries();

			// A missing line chart or an unset chartBase skips this step, and the series keeps its
			// default manager.
			if (Linechart()?.chartBase != null)
			{
				ls.manager = Linechart().Manager();
			}

			return ls;
		}
		#endregion
	}
}
