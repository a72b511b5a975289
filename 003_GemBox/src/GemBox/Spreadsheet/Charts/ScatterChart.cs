/*
 * Models a scatter chart whose series and filtered series collections are created in the
 * constructor, with markers shown by default. Smooth lines and markers are set chart-wide by
 * writing every current series, and read back from the series. Category labels are not supported:
 * reading gives an empty sequence or null, and setting throws NotSupportedException. Both the
 * default axis and the default value axis are new ValueAxis objects given a label shape format and
 * visible major gridlines with the gridline format.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.Charts
{
	public sealed class ScatterChart : ExcelChart
	{
		private ScatterChartSeriesCollection filteredSeries;
		private bool showMarkers;
		private ScatterStyle scatterStyle;

		internal ScatterChart()
		{
			this.Series = new ScatterChartSeriesCollection(this);
			this.filteredSeries = new ScatterChartSeriesCollection(this);
			// Markers start on, so a new chart reads ShowMarkers true until a series has a marker
			// or the flag is changed.
			this.showMarkers = true;
		}

		private static readonly DataLabelPosition[] supportedDataLabelPositions = new DataLabelPosition[]
		{
			DataLabelPosition.Center,
			DataLabelPosition.Left,
			DataLabelPosition.Right,
			DataLabelPosition.Top,
			DataLabelPosition.Bottom
		};

		public ScatterChartSeriesCollection Series { get; private set; }

		internal ScatterChartSeriesCollection GetFilteredSeries()
		{
			return this.filteredSeries;
		}

		public bool SmoothLines
		{
			get
			{
				// True for an empty collection, because All finds no series to fail the test.
				return this.Series.All((ScatterChartSeries a) => a.SmoothLine);
			}
			set
			{
				// Only current series change; later ones keep their own value.
				foreach (ScatterChartSeries scatterChartSeries in this.Series)
				{
					scatterChartSeries.SmoothLine = value;
				}
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override EmptyCellDisplayMode DefaultEmptyCellDisplayMode
		{
			get
			{
				return EmptyCellDisplayMode.Gaps;
			}
		}

		protected override global::System.Collections.Generic.IList<DataLabelPosition> SupportedDataLabelPositions
		{
			get
			{
				return ScatterChart.supportedDataLabelPositions;
			}
		}

		protected override DataLabelPosition DefaultDataLabelPosition
		{
			get
			{
				return DataLabelPosition.Right;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override ChartSeriesCollection SeriesCore
		{
			get
			{
				return this.Series;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected internal override ChartSeriesCollection FilteredSeriesCore
		{
			get
			{
				return this.GetFilteredSeries();
			}
		}

		internal override ChartGrouping? GetGroupingValue()
		{
			return null;
		}

		internal override void SetGroupingValue(ChartGrouping? value)
		{
		}

		public override ChartType ChartType
		{
			get
			{
				return global::GemBox.Spreadsheet.Charts.ChartType.Scatter;
			}
		}

		public ChartAxes Axes
		{
			get
			{
				return base.GetAxes();
			}
		}

		public bool ShowMarkers
		{
			get
			{
				// With at least one series holding a marker, the result is whether any marker has
				// a type other than None; otherwise the stored flag is returned.
				if (this.Series.Count != 0)
				{
					if (!this.Series.All((ScatterChartSeries a) => !a.HasMarker()))
					{
						return this.Series.Any((ScatterChartSeries a) => a.HasMarker() && a.Marker.MarkerType != MarkerType.None);
					}
				}
				return this.showMarkers;
			}
			set
			{
				// Any explicit marker setting resets the stored scatter style to None before
				// series are updated.
				this.scatterStyle = ScatterStyle.None;
				this.showMarkers = value;
				foreach (ScatterChartSeries scatterChartSeries in this.Series)
				{
					// On gives Circle only to series whose type is None; off sets every series to
					// None.
					if (this.showMarkers)
					{
						if (scatterChartSeries.Marker.MarkerType == MarkerType.None)
						{
							scatterChartSeries.Marker.MarkerType = MarkerType.Circle;
						}
					}
					else
					{
						scatterChartSeries.Marker.MarkerType = MarkerType.None;
					}
				}
			}
		}

		internal override bool SupportsCategoryLabels()
		{
			return false;
		}

		public override global::System.Collections.Generic.IEnumerable<string> CategoryLabels
		{
			get
			{
				return Enumerable.Empty<string>();
			}
		}

		public override string CategoryLabelsReference
		{
			get
			{
				return null;
			}
			set
			{
				// Setting the reference throws, the same as SetCategoryLabels.
				throw new NotSupportedException(StringTable.GetLabel(-535520494));
			}
		}

		private protected override void CopyFromChart(ExcelChart source)
		{
			base.CopyFromChart(source);
			// The ChartType check precedes the casts; SmoothLines goes through its setter, so the
			// source's All-based value is written into each series this chart holds now.
			if (source.ChartType == ChartType.Scatter)
			{
				this.showMarkers = ((ScatterChart)((object)source)).showMarkers;
				this.SmoothLines = ((ScatterChart)((object)source)).SmoothLines;
				this.scatterStyle = ((ScatterChart)((object)source)).scatterStyle;
			}
		}

		internal override void ApplyDefaultLegend()
		{
			base.ApplyDefaultLegend();
			// After the base legend defaults, the marker flag field is set back to true without
			// touching series.
			this.showMarkers = true;
		}

		internal override ChartAxis CreateDefaultAxis()
		{
			// The default axis is a ValueAxis, run through this class's ApplyAxisDefaults.
			return this.ApplyAxisDefaults(new ValueAxis());
		}

		internal override ChartAxis ApplyAxisDefaults(ChartAxis axis)
		{
			base.ApplyAxisDefaults(axis);
			// Base defaults first, then the label shape format on the axis, then visible major
			// gridlines with the gridline format.
			FormatApplier.Apply<ShapeFormatData>((FormatTarget<ShapeFormatData>)axis, ChartFillFactory.labelShape);
			axis.MajorGridlines.IsVisible = true;
			FormatApplier.Apply<ShapeFormatData>((FormatTarget<ShapeFormatData>)axis.MajorGridlines, ChartFillFactory.gridlineShape);
			return axis;
		}

		internal override ChartAxis CreateDefaultValueAxis()
		{
			return this.ApplyValueAxisDefaults(new ValueAxis());
		}

		internal override ChartAxis ApplyValueAxisDefaults(ChartAxis axis)
		{
			base.ApplyValueAxisDefaults(axis);
			// Same steps as ApplyAxisDefaults, starting from the base value-axis defaults.
			FormatApplier.Apply<ShapeFormatData>((FormatTarget<ShapeFormatData>)axis, ChartFillFactory.labelShape);
			axis.MajorGridlines.IsVisible = true;
			FormatApplier.Apply<ShapeFormatData>((FormatTarget<ShapeFormatData>)axis.MajorGridlines, ChartFillFactory.gridlineShape);
			return axis;
		}

		public override void SetCategoryLabels(global::System.Collections.Generic.IEnumerable<string> categoryLabels)
		{
			// Category labels cannot be set on this chart, whatever the input, including null.
			throw new NotSupportedException(StringTable.GetLabel(-535520494));
		}
	}
}
