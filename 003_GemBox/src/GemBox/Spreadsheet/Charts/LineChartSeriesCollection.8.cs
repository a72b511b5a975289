namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of line chart series in a LineChart object.
	/// </summary>
	public sealed class LineChartSeriesCollection :
		GemBox.Spreadsheet.Charts.ChartSeriesCollection<GemBox.Spreadsheet.Charts.LineChartSeries>
	{
		#region Constructor

		internal LineChartSeriesCollection(LineChart chart) : base(chart) { }

		#endregion

		/// <summary>
		/// Cast is valid because the constructor only accepts a LineChart as owner.
		/// </summary>
		internal LineChart Chart => (LineChart)this.bcze();

		#region Collections methods

		protected override LineChartSeries CreateItem()
		{
			var item = new LineChartSeries();
			// A chart not yet tied to data leaves bdfi null, so the new series gets no bcuq and
			// keeps its default; the null-conditional also covers a missing chart.
			if (Chart?.bdfi != null) item.bcuq = Chart.__n463e1ccb700ae1c10f61b4eb();
			return item;
		}

		#endregion
	}
}
