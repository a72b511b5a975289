using System;
using System.Diagnostics;
using GemBox.Document.Drawing;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a chart in a document.
	/// </summary>
	public sealed class Chart : DrawingElement
	{
		/// <summary>
		/// Gets the containing object for this Chart.
		/// </summary>
		/// <remarks>This property should be cast to ExcelChart when using with GemBox.Spreadsheet library.</remarks>
		public object ExcelChart => chart!;

		/// <summary>
		/// Wraps an existing spreadsheet-engine chart object, as CreateCopy does. The public
		/// constructors create a new one through the host bridge instead.
		/// </summary>
		internal Chart(DocumentModel document, object chart) : base(document)
		{
			this.chart = chart;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class with a provided chart type, grouping and layout.
		/// </summary>
		/// <param name="document"><see cref="DocumentModel" /> this instance belongs to.</param>
		/// <param name="chartType">The type of the chart.</param>
		/// <param name="chartGrouping">Grouping of the data in a chart.</param>
		/// <param name="layout">The layout of the plot area and other chart components (such as the legend) can be manually specified with layout elements.</param>
		/// <example>
		/// The following example shows how to create a <see cref="Chart"/> element within a <see cref="DocumentModel"/>.
		/// <code>
		/// // Create a new empty document.
		/// var document = new DocumentModel();
		///
		/// // Create a bar chart.
		/// var chartType = ChartType.Bar;
		/// var chartGrouping = ChartGrouping.Standard;
		/// var chart = new Chart(document, chartType, chartGrouping);
		///
		/// // Set chart's legend to appear on top right.
		/// chart.Legend.Position = LegendPosition.TopRight;
		///
		/// // Insert the chart at the beginning of the document main text.
		/// document.Content.Start.Insert(chart);
		///
		/// // Save document as DOCX.
		/// document.Save("Chart.docx");
		/// </code>
		/// </example>
		public Chart(DocumentModel document, ChartType chartType, ChartGrouping chartGrouping, Layout layout)
			: this(document, chartType, chartGrouping)
		{
			// Layout is applied after the delegated constructor has created the chart, because
			// that constructor replaces the chart object.
			Layout = layout;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class with a provided chart type and layout.
		/// </summary>
		/// <param name="document"><see cref="DocumentModel" /> this instance belongs to.</param>
		/// <param name="chartType">The type of the chart.</param>
		/// <param name="layout">The layout of the plot area and other chart components (such as the legend) can be manually specified with layout elements.</param>
		public Chart(DocumentModel document, ChartType chartType, Layout layout) : this(document, chartType) => Layout = layout;

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class with a provided chart type and grouping.
		/// </summary>
		/// <param name="document"><see cref="DocumentModel" /> this instance belongs to.</param>
		/// <param name="chartType">The type of the chart.</param>
		/// <param name="chartGrouping">Grouping of the data in a chart.</param>
		public Chart(DocumentModel document, ChartType chartType, ChartGrouping chartGrouping) : base(document) => SetExcelChart(HostBridge.GetInstance().GetBridge().CreateChart((int)chartType, (int)chartGrouping));

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class with a provided chart type.
		/// </summary>
		/// <param name="document"><see cref="DocumentModel" /> this instance belongs to.</param>
		/// <param name="chartType">The type of the chart.</param>
		public Chart(DocumentModel document, ChartType chartType) : base(document) => SetExcelChart(HostBridge.GetInstance().GetBridge().CreateChart((int)chartType, -1));

		/// <summary>
		/// Kept apart from the chart object and only set from outside this class.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object? ExcelChartData { get => excelChartData; set => excelChartData = value; }

		/// <summary>
		/// Gets the <see cref="ElementType" /> of the <see cref="Chart" />.
		/// </summary>
		/// <value><see cref="ElementType.Chart"/>.</value>
		public override ElementType ElementType => ElementType.Chart;

		/// <summary>
		/// Gets the type of the chart.
		/// </summary>
		/// <value>Type of the chart.</value>
		public ChartType ChartType => (ChartType)HostBridge.GetInstance().GetBridge().GetChartType(ExcelChart);

		/// <summary>
		/// Besides the internal constructor, this is the only place the chart object is assigned.
		/// </summary>
		void SetExcelChart(object? chart) => this.chart = chart;

		/// <summary>
		/// Creates a copy of the <see cref="Chart"/>.
		/// </summary>
		/// <returns>Copy of a <see cref="Chart"/>.</returns>
		public Chart Clone() => (Chart)Clone(false);

		/// <summary>
		/// Gets the display text for the <see cref="Chart"/>.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay => chart!.ToString()!;

		/// <summary>
		/// The copy gets a chart cloned through the bridge, so editing one Chart never changes the
		/// other. ExcelChartData is not carried over.
		/// </summary>
		internal override Element CreateCopy(DocumentModel document) => new Chart(document, HostBridge.GetInstance().GetBridge().CloneChart(ExcelChart));

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Every constructor sets this field. ExcelChart, ChartType and DebuggerDisplay all assume
		/// it is set. ChartType is read through the bridge on each access and is never cached.
		/// </summary>
		object? chart;
		object? excelChartData;
	}
}
