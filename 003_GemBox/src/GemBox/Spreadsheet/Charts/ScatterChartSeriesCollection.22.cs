/*
 * Creates and holds the series of a scatter chart; each series it creates gets a format from the
 * owning chart when that chart defines a default series format.
 */
namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of <see cref="ScatterChartSeries"/>.
	/// </summary>
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		#region Constructor

		internal ScatterChartSeriesCollection(ScatterChart owner) : base(owner)
		{
		}

		#endregion

		#region Methods

		internal ScatterChart OwnerScatterChart()
		{
			return (ScatterChart)OwnerChart();
		}

		protected override ScatterChartSeries CreateItem()
		{
			var item = new ScatterChartSeries();

			// The null check covers both a missing owner and a missing default, so creation still
			// succeeds without them.
			if (OwnerScatterChart()?.DefaultSeriesFormat != null)
			{
				item.Format = OwnerScatterChart().CreateDefaultSeriesFormat();
			}

			return item;
		}

		#endregion
	}
}
