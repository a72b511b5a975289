namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// A collection of <see cref="LineChartSeries"/> instances.
	/// </summary>
	/// <seealso cref="LineChartDataPoint"/>
	/// <seealso cref="LineChartSeries"/>
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		internal LineChartSeriesCollection(LineChart chart) : base(chart) { }

		/// <summary>
		/// The cast relies on the constructor accepting only a LineChart as the base chart.
		/// </summary>
		internal LineChart GetLineChart() => (LineChart)this.GetChart();

		/// <summary>
		/// Creates a new <see cref="LineChartSeries"/> that is not added to any chart.
		/// </summary>
		/// <returns>A newly created <see cref="LineChartSeries"/>.</returns>
		protected override LineChartSeries CreateItem()
		{
			var newItem = new LineChartSeries();

			// The default format is taken from the chart only once the chart has an owner; until
			// then the series is returned with no default format set.
			if (GetLineChart()?.Owner != null)
				newItem.DefaultFormat = GetLineChart().CreateDefaultFormat();

			return newItem;
		}
	}
}
