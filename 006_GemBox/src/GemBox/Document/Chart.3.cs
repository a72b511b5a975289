using System;
using System.Diagnostics;
using GemBox.Document.Drawing;

namespace GemBox.Document
{
	/// <summary>
	/// Represents the inline chart element.
	/// </summary>
	public sealed class Chart : DrawingElement
	{
		#region Fields

		private object ChartData_;
		private object Chart_;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class using existing Excel chart element.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="excelChart">The Excel chart element.</param>
		internal Chart(DocumentModel document, object excelChart)
			: base(document)
		{
			// The engine chart object is wrapped as given; no chart type, grouping or layout is
			// applied.
			this.SetChart(excelChart);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class with provided document, chart type and layout.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="chartType">Type of the chart.</param>
		/// <param name="chartGrouping">The chart grouping.</param>
		/// <param name="layout">The layout.</param>
		public Chart(DocumentModel document, ChartType chartType, ChartGrouping chartGrouping, Layout layout)
		 : this(document, chartType, chartGrouping)
		{
			// Layout is assigned only after the chained constructor has created the engine chart.
			this.Layout = layout;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class with provided document, chart type and layout.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="chartType">Type of the chart.</param>
		/// <param name="layout">The layout.</param>
		public Chart(DocumentModel document, ChartType chartType, Layout layout)
		 : this(document, chartType)
		{
			// Layout is assigned only after the chained constructor has created the engine chart.
			this.Layout = layout;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class with provided document, chart type and grouping.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="chartType">Type of the chart.</param>
		/// <param name="chartGrouping">The chart grouping.</param>
		public Chart(DocumentModel document, ChartType chartType, ChartGrouping chartGrouping)
			: base(document)
		{
			// The enum values go to the mapping as plain integers.
			this.SetChart(ChartEngine.GetInstance().GetChartMapping().Unwrap((int)chartType, (int)chartGrouping));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class with provided document and chart type.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="chartType">Type of the chart.</param>
		public Chart(DocumentModel document, ChartType chartType)
			: base(document)
		{
			// Grouping is passed as -1 here, where the overload above passes the caller's
			// grouping.
			this.SetChart(ChartEngine.GetInstance().GetChartMapping().Unwrap((int)chartType, -1));
		}

		#endregion

		#region Properties

		/// <summary>
		/// ChartData is not passed on by CloneFor.
		/// </summary>
		[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		internal object ChartData { get { return ChartData_; } set { ChartData_ = value; } }

		/// <summary>
		/// Gets the Excel chart element that represents this chart element.
		/// </summary>
		/// <value>The Excel chart element.</value>
		public object ExcelChart { get { return Chart_; } }

		/// <summary>
		/// The only place the wrapped chart is assigned; ExcelChart has no public setter.
		/// </summary>
		private void SetChart(object value)
		{
			Chart_ = value;
		}

		/// <inheritdoc/>
		/// <values><inheritdoc/></values>
		/// <remarks><inheritdoc/>
		/// <para><b>ElementType.Chart</b> for <see cref="Chart"/>.</para>
		/// </remarks>
		public override ElementType ElementType { get { return ElementType.Chart; } }

		/// <summary>
		/// Gets the type of the chart.
		/// </summary>
		/// <value>An enumerated value that represents the type of the chart.</value>
		public ChartType ChartType { get { return (ChartType)ChartEngine.GetInstance().GetChartMapping().Wrap(ExcelChart); } }

		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// Clones this chart.
		/// </summary>
		/// <returns>The cloned chart.</returns>
		public Chart Clone()
		{
			return (Chart)Clone(false);
		}
		#endregion

		#region Protected

		#region Clone

		/// <inheritdoc/>
		internal override Element CloneFor(DocumentModel document)
		{
			// The new element wraps the result of the mapping's Clone, not ExcelChart itself, and
			// receives no ChartData.
			return new Chart(document, ChartEngine.GetInstance().GetChartMapping().Clone(ExcelChart));
		}
		#endregion

		#region Properties

		#region Element

		/// <inheritdoc/>
		[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get { return ExcelChart.ToString(); }
		}
		#endregion
		#endregion

		#region Accept

		/// <inheritdoc/>
		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}
		#endregion
		#endregion
		#endregion
	}
}
