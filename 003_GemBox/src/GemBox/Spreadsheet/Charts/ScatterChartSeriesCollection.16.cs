/*
 * Creates scatter series for the collection, seeding each new series' bdld from the owning chart
 * whenever that chart's bduu is set.
 */
namespace GemBox.Spreadsheet.Charts;


/// <summary>
/// Represents a collection of <see cref="ScatterChartSeries"/> in a <see cref="ScatterChart"/>.
/// </summary>
public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
{
    internal ScatterChartSeriesCollection(ScatterChart chart)
        : base(chart)
    {
    }

    /// <summary>
    /// The cast goes through object, so a non-null bdoy result of another type throws, while null
    /// passes through.
    /// </summary>
    internal ScatterChart GetOwnerChart() {return (ScatterChart)(object)this.bdoy();}

    protected override ScatterChartSeries CreateItem()
    {
        var series = new ScatterChartSeries();
        if (this.GetOwnerChart()?.bduu != null) series.bdld = this.GetOwnerChart().__n994eec05bb0211230375dc72();
        return series;
    }
}
