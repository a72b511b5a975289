using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a <b>ChartSeriesCollection</b> object defining the series of a line chart.
	/// </summary>
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		internal LineChartSeriesCollection(LineChart chart)
			: base(chart)
		{
		}

		/// <summary>
		/// The double cast lets the base owner be converted to LineChart; a different owner type
		/// throws.
		/// </summary>
		internal LineChart GetChart()
			=> (LineChart)(object)this.cbrd();

		protected override LineChartSeries CreateItem()
		{
			var chartSeries = new LineChartSeries();
			// A new series takes the chart's formula settings only when the chart and its cbzx are
			// set; otherwise cblv keeps its default.
			if (this.GetChart()?.cbzx != null)
			{
				chartSeries.cblv = this.GetChart().ReadFormulaOpts();
			}

			return chartSeries;
		}
	}
}
