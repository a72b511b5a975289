/*
 * Two sealed series collections, for line and scatter charts, each tied to the chart given to its
 * constructor. CreateItem builds a new series and sets its blzq from a call on the owning chart,
 * but only when that chart's bmkz is set.
 */
namespace GemBox.Spreadsheet.Charts
{
    using GemBox.Spreadsheet;
    #region Line

    /// <summary>
    /// Represents a collection of series in a line chart.
    /// </summary>
    public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
    {
        #region Constructor

        internal LineChartSeriesCollection(LineChart chart) : base(chart) { }

        #endregion

        #region Methods

        internal LineChart _GetChart()
        {
            // A null from bmei() stays null through the cast, but any other object that is not a
            // LineChart throws InvalidCastException.
            return (LineChart)bmei();
        }

        protected override LineChartSeries CreateItem()
        {
            var series = new LineChartSeries();

            // The null-conditional covers both a null chart and a null bmkz, and in either case
            // blzq is not assigned here.
            if (_GetChart()?.bmkz != null)
                series.blzq = _GetChart().__nbbdd4ae252e54864e362c2cd();

            return series;
        }

        #endregion
    }

    #endregion

    #region Scatter

    /// <summary>
    /// Represents a collection of series in a scatter chart.
    /// </summary>
    public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
    {
        #region Constructor

        internal ScatterChartSeriesCollection(ScatterChart chart) : base(chart) { }

        #endregion

        #region Methods

        internal ScatterChart _GetChart()
        {
            return (ScatterChart)bmei();
        }

        protected override ScatterChartSeries CreateItem()
        {
            var series = new ScatterChartSeries();

            // This follows the same rule as the line collection: blzq is set only when both the
            // chart and its bmkz are non-null.
            if (_GetChart()?.bmkz != null)
                series.blzq = _GetChart().__nbbdd4ae252e54864e362c2cd();

            return series;
        }

        #endregion
    }

    #endregion
}
