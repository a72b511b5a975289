/*
 * Collects the series of a scatter chart; CreateItem builds each new series and lets the owning
 * chart supply its format.
 */
using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents collection of spreadsheet scatter series.
	/// </summary>
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		#region Constructors

		internal ScatterChartSeriesCollection(ScatterChart chart)
			: base(chart)
		{
		}

		#endregion

		#region Properties

		internal ScatterChart Chart
		{
			get { return (ScatterChart) this.Parent; }
		}

		#endregion

		#region Methods

		protected override ScatterChartSeries CreateItem()
		{
			var serie = new ScatterChartSeries();
			// Without a chart or its ExcelChartSerie, no format is assigned and the series keeps
			// whatever Formatting its constructor leaves.
			if (this.Chart != null && this.Chart.ExcelChartSerie != null)
				serie.Formatting = this.Chart.CreateNewFormat();
			return serie;
		}

		#endregion
	}
}
