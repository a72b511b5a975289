/*
 * Builds scatter series for a collection tied to a scatter chart, copying a value from the owning
 * chart into each new series when that chart's bclc is set.
 */
namespace GemBox.Spreadsheet.Charts
{
    public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
    {
        internal ScatterChartSeriesCollection(ScatterChart chart) : base(chart)
        {

        }

        internal ScatterChart OwnerScatterChart()
        {
            // Casting through object lets the owner be converted to ScatterChart; a null owner
            // stays null, which the check in CreateItem handles.
            return (ScatterChart)(object)this.bcfi();
        }

        protected override ScatterChartSeries CreateItem()
        {
            ScatterChartSeries series = new ScatterChartSeries();
            if (OwnerScatterChart()?.bclc != null)
            {
                series.bcbn = OwnerScatterChart().__n2941d892d0d11df4492c8313();
            }

            return series;
        }
    }
}
