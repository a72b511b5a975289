namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of scatter chart series.
	/// </summary>
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
        internal ScatterChartSeriesCollection(ScatterChart chart) : base(chart)
        {
        }

        internal ScatterChart Chart()
        {
            // The cast cannot fail for owners given through this constructor, which accepts only a
            // ScatterChart.
            return (ScatterChart)bcpb();
        }

        /// <summary>
        /// Factory method that creates a new <see cref="ScatterChartSeries"/> instance.
        /// </summary>
        /// <returns>ScatterChartSeries.</returns>
        protected override ScatterChartSeries CreateItem()
		{
			var series = new ScatterChartSeries();

			// When bcve is null, the series is returned without bclh being set, so callers must
			// allow for that.
			if (Chart()?.bcve != null)
			{
                series.bclh = Chart().__n463e1ccb700ae1c10f61b4eb();
			}

			return series;
		}
	}
}
