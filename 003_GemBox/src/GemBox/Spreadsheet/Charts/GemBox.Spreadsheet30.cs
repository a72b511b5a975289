/*
 * Creates the series for line and scatter charts, and ties a column's cells to their column. Each
 * series collection casts the base bdds result to its own chart type. When it creates an item, it
 * stores the chart's __n463e1ccb700ae1c10f61b4eb result in the new series' bcze, and does so only
 * when the chart's bdjw is not null.
 */
using System.Reflection;

namespace GemBox.Spreadsheet.Charts
{
    public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
    {
        internal LineChartSeriesCollection(LineChart chart)
            : base(chart)
        {
        }

        internal LineChart GetLineChart()
        {
            // A null bdds result passes through as null, and any other chart type makes the cast
            // throw.
            return (LineChart)base.bdds();
        }

        protected override LineChartSeries CreateItem()
        {
            LineChartSeries lineChartSeries = new LineChartSeries();
            // With no chart, the null-conditional check skips the assignment, so bcze keeps its
            // default.
            if (GetLineChart()?.bdjw != null)
            {
                lineChartSeries.bcze = GetLineChart().__n463e1ccb700ae1c10f61b4eb();
            }

            return lineChartSeries;
        }
    }
    
    public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
    {
        internal ScatterChartSeriesCollection(ScatterChart chart)
            : base(chart)
        {
        }

        internal ScatterChart GetScatterChart()
        {
            return (ScatterChart)base.bdds();
        }

        protected override ScatterChartSeries CreateItem()
        {
            ScatterChartSeries scatterChartSeries = new ScatterChartSeries();
            if (GetScatterChart()?.bdjw != null)
            {
                scatterChartSeries.bcze = GetScatterChart().__n463e1ccb700ae1c10f61b4eb();
            }

            return scatterChartSeries;
        }
    }
}
namespace GemBox.Spreadsheet
{
    public sealed class ExcelColumn : ExcelColumnRowBase
    {
        [DefaultMember("Item")]
        private sealed class ColumnCells : chc
        {
            public ColumnCells(ExcelColumn column, int first, int last)
                : base(first, last)
            {
                // benl is set only after the base constructor has taken the first and last bounds.
                benl = column;
            }
        }
    }
}
