namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of scatter chart series in a ScatterChart object.
	/// </summary>
	public sealed class ScatterChartSeriesCollection :
		GemBox.Spreadsheet.Charts.ChartSeriesCollection<GemBox.Spreadsheet.Charts.ScatterChartSeries>
	{
		#region Constructor

		internal ScatterChartSeriesCollection(ScatterChart chart) : base(chart) { }

		#endregion

		/// <summary>
		/// Cast holds because the only constructor takes a ScatterChart.
		/// </summary>
		internal ScatterChart Chart => (ScatterChart)this.bcze();

		#region Collections methods

		protected override ScatterChartSeries CreateItem()
		{
			var item = new ScatterChartSeries();
			// The series gets bcuq from the chart only when the chart and its bdfi exist;
			// otherwise it is returned with bcuq unset.
			if (Chart?.bdfi != null) item.bcuq = Chart.__n463e1ccb700ae1c10f61b4eb();
			return item;
		}

		#endregion
	}
}
