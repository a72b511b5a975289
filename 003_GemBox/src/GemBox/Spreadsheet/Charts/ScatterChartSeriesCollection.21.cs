/*
 * Holds a scatter chart's series and creates new series for that chart.
 */
namespace GemBox.Spreadsheet.Charts
{
	using System.Diagnostics;

	/// <include file='Documentation/CSharp/ScatterChartSeriesCollection.xml' path='doc/members/member[@name="T:ScatterChartSeriesCollection"]/*' />
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		internal ScatterChartSeriesCollection(ScatterChart chart) : base(chart)
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal new ScatterChart Parent => (ScatterChart)base.Parent;

		protected override ScatterChartSeries CreateItem()
		{
			var item = new ScatterChartSeries();

			// A new series gets default data labels only when the owning chart already has data
			// labels; the null-conditional also covers a missing parent.
			if (Parent?.dataLabelsData != null)
				item.dataLabelsData = Parent.CreateDefaultSeriesDataLabels();

			return item;
		}
	}
}
