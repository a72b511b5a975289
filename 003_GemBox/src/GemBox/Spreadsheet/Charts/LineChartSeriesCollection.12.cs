namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of line chart series.
	/// </summary>
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
        internal LineChartSeriesCollection(LineChart chart) : base(chart)
        {
        }

        internal LineChart Chart()
        {
            // The cast assumes the owner passed to the base constructor is always a LineChart, as
            // the constructor enforces.
            return (LineChart)bcpb();
        }

		/// <summary>
		/// Factory method that creates a new <see cref="LineChartSeries"/> instance.
		/// </summary>
		/// <returns>LineChartSeries.</returns>
		protected override LineChartSeries CreateItem()
		{
			var series = new LineChartSeries();

			// Only a chart whose bcve is set gets its bclh assigned; otherwise the new series
			// keeps its default bclh.
			if (Chart()?.bcve != null)
			{
                series.bclh = Chart().__n463e1ccb700ae1c10f61b4eb();
			}

			return series;
		}
	}
}
