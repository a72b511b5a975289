/*
 * Collects the series of a line chart and builds each new series through CreateItem, which gives
 * it a format made by the owning chart when one is available.
 */
using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents collection of spreadsheet line series.
	/// </summary>
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		#region Constructors

		internal LineChartSeriesCollection(LineChart chart)
			: base(chart)
		{
		}

		#endregion

		#region Properties

		internal LineChart Chart
		{
			// A null Parent casts to null, so CreateItem checks Chart before using it.
			get { return (LineChart) this.Parent; }
		}

		#endregion

		#region Methods

		protected override LineChartSeries CreateItem()
		{
			var serie = new LineChartSeries();
			if (this.Chart != null && this.Chart.ExcelChartSerie != null)
				serie.Formatting = this.Chart.CreateNewFormat();
			return serie;
		}

		#endregion
	}
}
