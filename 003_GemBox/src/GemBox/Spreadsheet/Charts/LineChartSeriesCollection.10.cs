/*
 * Builds series for a line chart: the collection is bound to its owning LineChart, and each series
 * made by CreateItem gets bcnr from that chart whenever its bcyi is set.
 */
using af1f9c59d0588220;
using bd4996dc8d1ca3a2;

namespace GemBox.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a line chart series collection.
    /// </summary>
    public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
    {
        #region Constructor

        internal LineChartSeriesCollection(LineChart owner) : base(owner)
        {
        }

        #endregion

        internal LineChart GetLineChart()
        {
            // The cast throws if bcsf returns an object that is not a LineChart.
            return (LineChart)base.bcsf();
        }

        protected override LineChartSeries CreateItem()
        {
            var item = new LineChartSeries();

            // With no owning chart or a null bcyi, bcnr is left at its default.
            if (GetLineChart()?.bcyi != null)
                item.bcnr = this.GetLineChart().__n9ab8b579eef9ed3d29523120();

            return item;
         }
    }
}
