using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Spreadsheet.Charts
{
	#region ScatterChart

	/// <summary>
	/// Specifies chart of scatter type.
	/// </summary>
	public sealed class ScatterChart : ExcelChart
	{
		internal ScatterChart()
		{
			// Series and filtered series are separate collections, both bound to this chart.
			this.Series = new ScatterChartSeriesCollection(this);
			this.FilteredSeries = new ScatterChartSeriesCollection(this);

			// Markers start on. SetDefaults sets this flag again.
			this.showMarkers = true;
		}

		#region Constants and Fields

		static readonly DataLabelPosition[] supportedDataLabelPositions
			= new DataLabelPosition[]
			{		DataLabelPosition.Center, DataLabelPosition.Left, DataLabelPosition.Right,
					DataLabelPosition.Top, DataLabelPosition.Bottom };

		bool showMarkers;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the series stored in this chart or axis.
		/// </summary>
		public new ScatterChartSeriesCollection Series { get; private set; }

		internal ScatterChartSeriesCollection FilteredSeries { get; private set; }

		/// <summary>
		/// Gets or sets the value indicating whether a curve should be smoothed over the data points.
		/// </summary>
		/// <value>The default value is <c>false</c>.</value>
		public bool SmoothLines
		{
			// This is true only when every series is smoothed. All returns true on an empty
			// sequence, so a chart with no series reports true.
			get { return this.Series.All(series => series.SmoothLine); }
			set
			{
				// No flag is stored, so only series present now are changed. Series added later
				// keep their own setting.
				foreach (var series in this.Series)
					series.SmoothLine = value;
			}
		}

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override EmptyCellDisplayMode DefaultEmptyCellDisplayMode
		{
			get { return EmptyCellDisplayMode.Gaps; }
		}
		// \endcond

		// \cond 0
		protected override IList<DataLabelPosition> SupportedDataLabelPositions
		{
			get { return supportedDataLabelPositions; }
		}
		// \endcond

		// \cond 0
		protected override DataLabelPosition DefaultDataLabelPosition => DataLabelPosition.Right;
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override ChartSeriesCollection SeriesCore
		{
			get { return this.Series; }
		}
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected internal override ChartSeriesCollection FilteredSeriesCore
		{
			get { return this.FilteredSeries; }
		}
		// \endcond

		// \cond 0
		internal override ChartGrouping? GroupingCore
		{
			get { return null; }
			set { }
		}
		// \endcond

		/// <summary>
		/// Gets the chart type.
		/// </summary>
		public override ChartType ChartType
		{
			get { return ChartType.Scatter; }
		}

		/// <summary>
		/// Gets the axes of the scatter chart.
		/// </summary>
		public ChartAxes Axes
		{
			get { return base.AxesCore; }
		}

		/// <summary>
		/// Gets or sets the value indicating whether series of each scatter chart series,
		/// that does not already have markers, should have markers.
		/// </summary>
		public bool ShowMarkers
		{
			get
			{
				// If any series has a marker, the result is true. With no series, or when every
				// marker is None, the stored flag is returned instead. Example: two series with
				// None markers and the flag true give true.
				return (this.Series.Count != 0 && !this.Series.All(series => series.Marker.MarkerType == MarkerType.None)) ?
					this.Series.Any(series => series.Marker.MarkerType != MarkerType.None) : this.showMarkers;
			}
			set
			{
				// Setting markers clears the scatter style.
				this.scatterStyle = ScatterChartStyle.None;
				this.showMarkers = value;

				foreach (var series in this.Series)
				{
					if (this.showMarkers)
					{
						// Turning markers on gives Circle only to series without a marker, so
						// existing marker types are kept. Turning them off clears every series.
						if (series.Marker.MarkerType == MarkerType.None)
							series.Marker.MarkerType = MarkerType.Circle;
					}
					else
						series.Marker.MarkerType = MarkerType.None;
				}
			}
		}

		ScatterChartStyle scatterStyle;

		// \cond 0
		internal override bool HasCategoryAxis
		{
			// A scatter chart has no category axis. Its horizontal axis is created as a value
			// axis.
			get { return false; }
		}
		// \endcond

		// \cond 0
		internal override ChartAxis CreateCategoryAxis()
		{
			return this.InitializeCategoryAxis(new ValueAxis());
		}
		// \endcond

		// \cond 0
		internal override ChartAxis InitializeCategoryAxis(ChartAxis value)
		{
			base.InitializeCategoryAxis(value);

			// Both axes get the axis and gridline format defaults and visible major gridlines.
			ShapeFormatMerger.ApplyDefaults<GemBox.Spreadsheet.Drawing.ShapeFormatData>(value.GetShapeFormat(), ChartDefaults.AxisShapeFormat());

			value.MajorGridlines.IsVisible = true;
			ShapeFormatMerger.ApplyDefaults<GemBox.Spreadsheet.Drawing.ShapeFormatData>(value.MajorGridlines.GetShapeFormat(), ChartDefaults.GridlinesShapeFormat());

			return value;
		}
		// \endcond

		// \cond 0
		internal override ChartAxis CreateValueAxis()
		{
			return this.InitializeValueAxis(new ValueAxis());
		}
		// \endcond

		// \cond 0
		internal override ChartAxis InitializeValueAxis(ChartAxis value)
		{
			base.InitializeValueAxis(value);

			ShapeFormatMerger.ApplyDefaults<GemBox.Spreadsheet.Drawing.ShapeFormatData>(value.GetShapeFormat(), ChartDefaults.AxisShapeFormat());

			value.MajorGridlines.IsVisible = true;
			ShapeFormatMerger.ApplyDefaults<GemBox.Spreadsheet.Drawing.ShapeFormatData>(value.MajorGridlines.GetShapeFormat(), ChartDefaults.GridlinesShapeFormat());

			return value;
		}
		// \endcond

		/// <summary>
		/// Gets the categories that appear along the horizontal (category) axis.
		/// </summary>
		public override IEnumerable<string> CategoryLabels => Enumerable.Empty<string>();

		/// <summary>
		/// Gets or sets the string consisting of the worksheet name and the range of cells 
		/// that corresponds to categories in the first series.
		/// </summary>
		public override string CategoryLabelsReference
		{
			// Category labels are not supported. The reference is null, the setters throw
			// NotSupportedException, and the labels are empty.
			get { return null; }
			set { throw new NotSupportedException(StringTable.Get(-84599316)); }
		}

		/// <summary>
		/// Sets the collection of categories that appear along the horizontal (category) axis.
		/// </summary>
		/// <param name="categoryLabels">The category labels.</param>
		public override void SetCategoryLabels(IEnumerable<string> categoryLabels)
		{
			throw new NotSupportedException(StringTable.Get(-84599316));
		}

		// \cond 0
		private protected override void CopyFrom(ExcelChart chart)
		{
			base.CopyFrom(chart);

			// Scatter-specific settings are copied only from another scatter chart. Other chart
			// types copy just the base state.
			if (chart.ChartType == ChartType.Scatter)
			{
				var scatterChart = (ScatterChart) chart;
				{
					this.showMarkers = scatterChart.showMarkers;
					// The property setter changes only the series present at this point, so this
					// must run after base.CopyFrom. A source with no series reads as true.
					this.SmoothLines = scatterChart.SmoothLines;
					this.scatterStyle = scatterChart.scatterStyle;
				}
			}
		}
		// \endcond

		// \cond 0
		internal override void SetDefaults()
		{
			base.SetDefaults();

			// Markers are turned back on when defaults are applied.
			this.showMarkers = true;
		}
		// \endcond

		#endregion
	}

	#endregion
}
