/*
 * Creates and holds the series of a line chart, giving each new series a format built by the
 * owning chart whenever that chart has a default series format.
 */
namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of <see cref="LineChartSeries"/>.
	/// </summary>
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		#region Constructor

		internal LineChartSeriesCollection(LineChart owner) : base(owner)
		{
		}

		#endregion

		#region Methods

		internal LineChart OwnerLineChart()
		{
			return (LineChart) OwnerChart();
		}

		protected override LineChartSeries CreateItem()
		{
			var item = new LineChartSeries();

			// When there is no owning chart or no default format, the new series keeps its own
			// format untouched.
			if (OwnerLineChart()?.DefaultSeriesFormat != null)
			{
				item.Format = OwnerLineChart().CreateDefaultSeriesFormat();
			}

			return item;
		}

		#endregion
	}
}
