/*
 * Keeps a pie chart's series and builds new ones, giving each a format created by the owning chart
 * whenever that chart has a series format.
 */
using GemBox.Spreadsheet.Charts;

internal sealed class PieSeriesCollection : ChartSeriesCollection<PointIndexedSeries>
{
    internal PieSeriesCollection(PieChart chart)
        : base(chart)
    {

    }

    internal PieChart GetChart()
    {
        return (PieChart)GetOwner();
    }

    protected override PointIndexedSeries CreateItem()
    {
        PointIndexedSeries series = new PointIndexedSeries();

        // A null owner casts to null, so the series is returned without a chart-made format.
        if (GetChart()?.SeriesFormat != null)
        {
            series.Format = GetChart().CreateSeriesFormat();
        }

        return series;
    }
}
