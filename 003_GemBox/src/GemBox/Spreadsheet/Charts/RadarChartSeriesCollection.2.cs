using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a <b>ChartSeriesCollection</b> object defining the series of a radar chart.
	/// </summary>
	public sealed class RadarChartSeriesCollection : ChartSeriesCollection<RadarChartSeries>
	{
		internal RadarChartSeriesCollection(RadarChart chart)
			: base(chart)
		{
		}

		/// <summary>
		/// The double cast lets the base owner be converted to RadarChart; a different owner type
		/// throws.
		/// </summary>
		internal RadarChart GetChart()
			=> (RadarChart)(object)this.cbrd();

		protected override RadarChartSeries CreateItem()
		{
			var chartSeries = new RadarChartSeries();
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
