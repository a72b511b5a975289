/*
 * Models a radar chart in which the radar style and the marker flag are kept in step: setting
 * RadarStyleType sets ShowMarkers to whether the style is Marker, and setting ShowMarkers can
 * switch the style back. Marker changes are also written into each current series, and reading
 * ShowMarkers prefers the series' own markers over the stored flag. Grouping is not kept, default
 * and series data labels get a null position, and axes gain visible major gridlines with the
 * gridline shape format.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.Charts
{
	public sealed class RadarChart : ExcelChart
	{
		private RadarChartSeriesCollection filteredSeries;
		private RadarStyleType radarAxesStyleType;
		private bool showMarkers;

		internal RadarChart()
		{
			this.Series = new RadarChartSeriesCollection(this);
			this.filteredSeries = new RadarChartSeriesCollection(this);
		}

		public RadarChartSeriesCollection Series { get; private set; }

		internal RadarChartSeriesCollection GetFilteredSeries()
		{
			return this.filteredSeries;
		}

		protected override global::System.Collections.Generic.IList<DataLabelPosition> SupportedDataLabelPositions
		{
			get
			{
				return Array.Empty<DataLabelPosition>();
			}
		}

		protected override DataLabelPosition DefaultDataLabelPosition
		{
			get
			{
				return DataLabelPosition.Center;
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
				return global::GemBox.Spreadsheet.Charts.ChartType.Radar;
			}
		}

		public ChartAxes Axes
		{
			get
			{
				return base.GetAxes();
			}
		}

		public RadarStyleType RadarStyleType
		{
			get
			{
				return this.radarAxesStyleType;
			}
			set
			{
				this.radarAxesStyleType = value;
				// Example: choosing Filled sets ShowMarkers false, which clears series markers but
				// keeps Filled; choosing Standard does the same; choosing Marker turns markers on.
				this.ShowMarkers = (this.radarAxesStyleType == RadarStyleType.Marker);
			}
		}

		public bool ShowMarkers
		{
			get
			{
				// When any series has a marker, the result is whether any has one of a type other
				// than None; otherwise the stored flag answers.
				if (this.Series.Count != 0)
				{
					if (!this.Series.All((RadarChartSeries a) => !a.HasMarker()))
					{
						return this.Series.Any((RadarChartSeries a) => a.HasMarker() && a.Marker.MarkerType != MarkerType.None);
					}
				}
				return this.showMarkers;
			}
			set
			{
				this.showMarkers = value;
				// Turning markers off moves Marker style to Standard; turning them on moves any
				// style except Filled to Marker, so Filled stays Filled.
				if (this.radarAxesStyleType == RadarStyleType.Marker && !this.showMarkers)
				{
					this.radarAxesStyleType = RadarStyleType.Standard;
				}
				else if (this.radarAxesStyleType != RadarStyleType.Filled && this.showMarkers)
				{
					this.radarAxesStyleType = RadarStyleType.Marker;
				}
				// Off sets every series to None; on gives Circle only to series whose type is
				// None, keeping other types.
				foreach (RadarChartSeries radarChartSeries in this.Series)
				{
					if (!this.showMarkers)
					{
						radarChartSeries.Marker.MarkerType = MarkerType.None;
					}
					else if (radarChartSeries.Marker.MarkerType == MarkerType.None)
					{
						radarChartSeries.Marker.MarkerType = MarkerType.Circle;
					}
				}
			}
		}

		private protected override void CopyFromChart(ExcelChart source)
		{
			base.CopyFromChart(source);
			// The as-cast gives null for other chart types, so only radar sources copy style and
			// flag, written to the fields without running the setters or touching series.
			RadarChart radarChart = source as RadarChart;
			if (radarChart != null)
			{
				this.radarAxesStyleType = radarChart.radarAxesStyleType;
				this.showMarkers = radarChart.showMarkers;
			}
		}

		protected override string ToStringCore()
		{
			string str;
			// Returns just the string-table text for the style, without the base text;
			// unrecognised styles fall to the default branch.
			switch (this.radarAxesStyleType)
			{
			case RadarStyleType.Marker:
				str = StringTable.GetLabel(-535520310);
				break;
			case RadarStyleType.Filled:
				str = StringTable.GetLabel(-535520269);
				break;
			default:
				str = StringTable.GetLabel(-535520282);
				break;
			}
			return str;
		}

		internal override ChartAxis ApplyAxisDefaults(ChartAxis axis)
		{
			// Base axis defaults first, then visible major gridlines with the gridline shape
			// format.
			base.ApplyAxisDefaults(axis);
			axis.MajorGridlines.IsVisible = true;
			FormatApplier.Apply<ShapeFormatData>((FormatTarget<ShapeFormatData>)axis.MajorGridlines, ChartFillFactory.gridlineShape);
			return axis;
		}

		internal override DataLabelsHolder CreateDefaultDataLabels()
		{
			DataLabelsHolder labels = base.CreateDefaultDataLabels();
			// Position is cleared to null, so these labels carry no explicit position.
			labels.GetOptions().SetPosition(default(DataLabelPosition?));
			return labels;
		}

		internal override DataLabelsHolder CreateSeriesDataLabels()
		{
			DataLabelsHolder labels = base.CreateSeriesDataLabels();
			labels.GetOptions().SetPosition(default(DataLabelPosition?));
			return labels;
		}
	}
}
