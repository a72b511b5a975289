/*
 * Creates scatter chart series: the collection keeps its ScatterChart owner, and CreateItem fills
 * each new series' bcnr from that chart only when the chart's bcyi is non-null.
 */
using af1f9c59d0588220;
using bd4996dc8d1ca3a2;

namespace GemBox.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a scatter chart series collection.
    /// </summary>
    public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
    {
        internal ScatterChartSeriesCollection(ScatterChart owner) : base(owner)
        {
        }

        internal ScatterChart GetScatterChart()
        {
            // A non-null result of bcsf that is not a ScatterChart makes this cast throw.
            return (ScatterChart) base.bcsf();
        }

        protected override ScatterChartSeries CreateItem()
        {
            ScatterChartSeries item = new ScatterChartSeries();

            // The null-conditional covers a missing owner, so bcnr then keeps its default.
            if (GetScatterChart()?.bcyi != null)
                item.bcnr = GetScatterChart().__n9ab8b579eef9ed3d29523120();

            return item;
         }
    }
}
