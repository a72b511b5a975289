/*
 * Chart series collection for one ExcelChart. A new series gets covd from cpbq() only when cpbq()
 * and its cpls are both non-null.
 */
using GemBox.Spreadsheet.Charts;

internal sealed class ChartSeriesList : ChartSeriesCollection<ChartSeries>
{
	internal ChartSeriesList(ExcelChart owner)
		: base(owner)
	{
	}

	protected override ChartSeries CreateItem()
	{
		ChartSeries chartSeries = new ChartSeries();
		if (cpbq()?.cpls != null)
		{
			chartSeries.covd = cpbq().__na41afb2edaec9b27efd95651();
		}
		return chartSeries;
	}
}
