/*
 * Creates series for a scatter chart, giving each new series the chart's Excel cells when the
 * chart sits on a worksheet.
 */
namespace GemBox.Spreadsheet.Charts
{
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		internal ScatterChartSeriesCollection(ScatterChart owner)
			: base(owner)
		{
		}

		internal ScatterChart GetScatterChart()
		{
			return (ScatterChart)owner;
		}

		protected override ScatterChartSeries CreateItem()
		{
			ScatterChartSeries item = new ScatterChartSeries();
			// Without an owner or worksheet, the series is returned without excelCells.
			if (GetScatterChart()?.ExcelWorksheet != null)
				item.excelCells = GetScatterChart().GetExcelCells();
			return item;
		}
	}
}
