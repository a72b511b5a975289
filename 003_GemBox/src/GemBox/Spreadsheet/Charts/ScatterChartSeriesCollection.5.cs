namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// A collection of <see cref="ScatterChartSeries"/> instances.
	/// </summary>
	/// <seealso cref="ScatterChartDataPoint"/>
	/// <seealso cref="ScatterChartSeries"/>
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		internal ScatterChartSeriesCollection(ScatterChart chart) : base(chart) { }

		/// <summary>
		/// The cast relies on the constructor accepting only a ScatterChart as the base chart.
		/// </summary>
		internal ScatterChart GetScatterChart() => (ScatterChart)this.GetChart();

		/// <summary>
		/// Creates a new <see cref="ScatterChartSeries"/> that is not added to any chart.
		/// </summary>
		/// <returns>A newly created <see cref="ScatterChartSeries"/>.</returns>
		protected override ScatterChartSeries CreateItem()
		{
			var newItem = new ScatterChartSeries();

			// GetScatterChart may return null, so the owner check guards both a missing chart and
			// one not yet placed; in either case DefaultFormat stays unset.
			if (GetScatterChart()?.Owner != null)
				newItem.DefaultFormat = GetScatterChart().CreateDefaultFormat();

			return newItem;
		}
	}
}
