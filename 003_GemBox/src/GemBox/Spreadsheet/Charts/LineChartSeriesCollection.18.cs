/*
 * Creates line series for the collection, seeding each new series' bdld from the owning chart when
 * that chart's bduu is set.
 */
namespace GemBox.Spreadsheet.Charts;


/// <summary>
/// Represents a collection of <see cref="LineChartSeries"/> in a <see cref="LineChart"/>.
/// </summary>
public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
{
    internal LineChartSeriesCollection(LineChart chart)
        : base(chart)
    {
    }

    internal LineChart GetOwnerChart() {return (LineChart)(object)this.bdoy();}

    protected override LineChartSeries CreateItem()
    {
        var series = new LineChartSeries();
        // A null owner or a null bduu leaves bdld at its default.
        if (this.GetOwnerChart()?.bduu != null) series.bdld = this.GetOwnerChart().__n994eec05bb0211230375dc72();
        return series;
    }
}
