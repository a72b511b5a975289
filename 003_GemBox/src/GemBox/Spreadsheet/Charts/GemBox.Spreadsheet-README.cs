/*
 * Radar and scatter series collections build each new series item, copying a value from the owning
 * chart into it when the chart's dane is non-null. ColumnCellView, nested in ExcelColumn, exposes
 * a window of one column's cells: it counts them from the column's own bound and fetches each
 * through the column's Cells indexer, offset by bdel().
 */
using System;

namespace GemBox.Spreadsheet.Charts
{
    public sealed class RadarChartSeriesCollection : ChartSeriesCollection<RadarChartSeries>
    {
        internal RadarChartSeriesCollection(RadarChart series) : base(series)
        {
        }

        internal RadarChart GetRadarChart()
        {
            // The explicit cast throws InvalidCastException if dadd() returns anything other than
            // a RadarChart.
            return (RadarChart)dadd();
        }

        protected override RadarChartSeries CreateItem()
        {
            var item = new RadarChartSeries();
            // The null-conditional skips the copy when there is no chart as well as when dane is
            // null, so the item keeps its default czwq.
            if (GetRadarChart()?.dane != null)
                item.czwq = GetRadarChart().__naec4495d0c26ca3e369c007b();

            return item;
        }
    }
}

namespace GemBox.Spreadsheet.Charts
{
    public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
    {
        internal ScatterChartSeriesCollection(ScatterChart series) : base(series)
        {
        }

        internal ScatterChart GetScatterChart()
        {
            return (ScatterChart)dadd();
        }

        protected override ScatterChartSeries CreateItem()
        {
            var item = new ScatterChartSeries();
            // Same rule as the radar collection: czwq is set only when a scatter chart exists and
            // its dane is non-null.
            if (GetScatterChart()?.dane != null)
                item.czwq = GetScatterChart().__naec4495d0c26ca3e369c007b();

            return item;
        }
    }
}

namespace GemBox.Spreadsheet
{
    public sealed partial class ExcelColumn : ExcelColumnRowBase
    {
        [System.Reflection.DefaultMember("Item")]
        private sealed class ColumnCellView : CellRangeView
        {
            private readonly ExcelColumn column;

            public ColumnCellView(ExcelColumn column, int rangeStart, int rangeLength) :
                base(rangeStart, rangeLength)
            {
                this.column = column;
            }

            public override int CellCount()
            {
                // The difference is clamped at zero, then capped by bden(); e.g. 10 − 7 = 3 with
                // bden() 5 gives 3, and a bdel() past 10 gives 0.
                return Math.Min(Math.Max(column.__n36f725e2b60b1f90f30f3d65() - bdel(), 0), bden());
            }

            public override Cell GetCell(int index)
            {
                // index is relative to the window, so bdel() is added before indexing Cells.
                return column.Cells[bdel() + index].dbze().__n40ec073b625f2bc05cd59421();
            }
        }
    }
}
