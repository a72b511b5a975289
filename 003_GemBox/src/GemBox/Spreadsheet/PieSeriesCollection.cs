/*
 * Creates series items for a pie chart. When the chart's axrn is set, each new item's axit takes a
 * value from the chart.
 */
using GemBox.Spreadsheet.Charts;
namespace GemBox.Spreadsheet
{
    internal sealed class PieSeriesCollection : ChartSeriesCollection<SeriesItem>
    {
        internal PieSeriesCollection(PieChart chart) : base(chart)
        {
        }
        internal PieChart GetPieChart() { return (PieChart)(this.axmo()); }
        protected override SeriesItem CreateItem()
        {
            SeriesItem item = new SeriesItem();
            // If the chart or its axrn is null, axit keeps its default.
            if (GetPieChart()?.axrn != null)
            {
                item.axit = GetPieChart().__n5dbfe7ed8574d7170e0e620d();
            }
            return item;
        }
    }
}
