/*
 * Specializes the generic series collection for line charts: a typed chart accessor plus a
 * CreateItem override that builds each new series.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.Utilities;

namespace GemBox.Spreadsheet.Charts;

/// <summary>
/// Represents a collection of <see cref="T:GemBox.Spreadsheet.Charts.LineChartSeries" /> instances for a <see cref="T:GemBox.Spreadsheet.Charts.LineChart" />.
/// </summary>
public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries> {
    internal LineChartSeriesCollection(LineChart chart) : base(chart) { }
    internal LineChart GetLineChart() {
        // Casting through object throws InvalidCastException if caem returns something other than
        // a LineChart; null passes through as null.
        return (LineChart)(object)this.caem();
    }
    protected override LineChartSeries CreateItem() {
        LineChartSeries series = new LineChartSeries();
        // When the chart is null or its cane is null, bzze keeps its default.
        if (GetLineChart()?.cane != null) {
            series.bzze = GetLineChart().__n3bb7e761b3d285f78636a0e6();
        }
        return series;
    }
}
