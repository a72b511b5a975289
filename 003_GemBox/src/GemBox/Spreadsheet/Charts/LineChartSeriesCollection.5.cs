/*
 * Creates series for a line chart, giving each new series the chart's Excel cells.
 */
namespace GemBox.Spreadsheet.Charts
{
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		internal LineChartSeriesCollection(LineChart owner)
			: base(owner)
		{
		}

		internal LineChart GetLineChart()
		{
			return (LineChart)owner;
		}

		protected override LineChartSeries CreateItem()
		{
			LineChartSeries item = new LineChartSeries();
			// A missing owner or worksheet skips the copy, so excelCells stays unset on the new
			// series.
			if (GetLineChart()?.ExcelWorksheet != null)
				item.excelCells = GetLineChart().GetExcelCells();
			return item;
		}
	}
}
