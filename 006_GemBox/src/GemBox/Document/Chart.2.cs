/*
 * Wraps a chart object kept untyped in bbbd, which is created and queried through
 * ExcelChartFactory.vun().vuo(). The public constructors have the factory build that object from
 * the chart type cast to int, passing -1 as the grouping when none is given. The Layout overloads
 * chain to those constructors and then set Layout. ChartType is read back from the wrapped object
 * through vve, and CreateCopy passes vvd's result for the current object to the internal
 * constructor.
 */
using DM = GemBox.Document.DocumentModel;
using GemBox.Document.Drawing;
using DIC = System.Diagnostics.DebuggerBrowsableAttribute;
using DBS = System.Diagnostics.DebuggerBrowsableState;

namespace GemBox.Document
{
    /// <summary>
    /// Represents a chart.
    /// </summary>
    public sealed partial class Chart : DrawingElement
    {
        #region Constructor

        internal Chart(DM document, object excelChart) : base(document) => SetExcelChart(excelChart);

        public Chart(DM document, ChartType chartType, ChartGrouping chartGrouping, Layout layout) : this(document, chartType, chartGrouping)
            => Layout = layout;

        public Chart(DM document, ChartType chartType, Layout layout) : this(document, chartType) => Layout = layout;

        public Chart(DM document, ChartType chartType, ChartGrouping chartGrouping) : base(document)
            => SetExcelChart(ExcelChartFactory.vun().vuo().vvc((int)chartType, (int)chartGrouping));

        public Chart(DM document, ChartType chartType) : base(document)
            => SetExcelChart(ExcelChartFactory.vun().vuo().vvc((int)chartType, -1));

        #endregion

        [DIC(DBS.Never)]
        internal object ChartSourceData { get => bbbc; set => bbbc = value; }

        /// <summary>
        /// Gets the internal Excel Chart representation.
        /// </summary>
        public object ExcelChart => bbbd;

        void SetExcelChart(object excelChart) => bbbd = excelChart;

        public override ElementType ElementType => GemBox.Document.ElementType.Chart;

        /// <summary>
        /// Gets the chart type.
        /// </summary>
        public ChartType ChartType => (ChartType)ExcelChartFactory.vun().vuo().vve(ExcelChart);

        public Chart Clone() => (Chart)this.Clone(false);

        [DIC(DBS.Never)]
        protected override string DebuggerDisplay => ExcelChart.ToString();

        internal override Element CreateCopy(DM document)
            => new Chart(document, ExcelChartFactory.vun().vuo().vvd(ExcelChart));

        internal override void Accept(ElementVisitor visitor) => visitor.__ncc1b6367a31d5f0b95cba339(this);
    }
}
