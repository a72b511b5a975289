/*
 * Models a line chart whose public Series collection and separate filtered collection are created
 * in the constructor and exposed to the base class through SeriesCore and FilteredSeriesCore.
 * Smooth lines and markers look like chart settings but live on each series: the setters write the
 * value into every current series, and the getters read it back from them. Grouping accepts any
 * value but Clustered, and it also picks the default display of empty cells. Axes come from the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Spreadsheet.Charts
{
	public sealed class LineChart : ExcelChart
	{
		private LineChartSeriesCollection filteredSeries;
		private ChartGrouping grouping;
		private bool showMarkers;

		internal LineChart()
		{
			this.Series = new LineChartSeriesCollection(this);
			this.filteredSeries = new LineChartSeriesCollection(this);
		}

		private static readonly DataLabelPosition[] supportedDataLabelPositions = new DataLabelPosition[]
		{
			DataLabelPosition.Center,
			DataLabelPosition.Left,
			DataLabelPosition.Right,
			DataLabelPosition.Top,
			DataLabelPosition.Bottom
		};

		public LineChartSeriesCollection Series { get; private set; }

		internal LineChartSeriesCollection GetFilteredSeries()
		{
			return this.filteredSeries;
		}

		public bool SmoothLines
		{
			get
			{
				// All is true for an empty collection, so with no series SmoothLines reads true.
				return this.Series.All((LineChartSeries a) => a.SmoothLine);
			}
			set
			{
				// Only the series present now change; series added later keep their own setting.
				foreach (LineChartSeries lineChartSeries in this.Series)
				{
					lineChartSeries.SmoothLine = value;
				}
			}
		}

		protected override global::System.Collections.Generic.IList<DataLabelPosition> SupportedDataLabelPositions
		{
			get
			{
				return LineChart.supportedDataLabelPositions;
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
		protected override EmptyCellDisplayMode DefaultEmptyCellDisplayMode
		{
			get
			{
				// Any grouping other than Standard plots empty cells as zero; Standard leaves
				// gaps.
				if (this.Grouping != ChartGrouping.Standard)
				{
					return EmptyCellDisplayMode.Zero;
				}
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
			return new ChartGrouping?(this.Grouping);
		}

		internal override void SetGroupingValue(ChartGrouping? value)
		{
			// Null and Clustered are ignored here instead of reaching the Grouping setter, which
			// throws on Clustered.
			if (value != null && value != ChartGrouping.Clustered)
			{
				this.Grouping = value.Value;
			}
		}

		public override ChartType ChartType
		{
			get
			{
				return global::GemBox.Spreadsheet.Charts.ChartType.Line;
			}
		}

		public bool ShowMarkers
		{
			get
			{
				// When at least one series has a marker, the result is true if any series has a
				// marker whose type is not None; with no series, or none with a marker, the stored
				// flag decides.
				if (this.Series.Count != 0)
				{
					if (!this.Series.All((LineChartSeries a) => !a.HasMarker()))
					{
						return this.Series.Any((LineChartSeries a) => a.HasMarker() && a.Marker.MarkerType != MarkerType.None);
					}
				}
				return this.showMarkers;
			}
			set
			{
				this.showMarkers = value;
				foreach (LineChartSeries lineChartSeries in this.Series)
				{
					// Turning markers on gives Auto only to series whose type is None, keeping
					// other chosen types; turning them off sets every series to None.
					if (this.showMarkers)
					{
						if (lineChartSeries.Marker.MarkerType == MarkerType.None)
						{
							lineChartSeries.Marker.MarkerType = MarkerType.Auto;
						}
					}
					else
					{
						lineChartSeries.Marker.MarkerType = MarkerType.None;
					}
				}
			}
		}

		public ChartGrouping Grouping
		{
			get
			{
				return this.grouping;
			}
			set
			{
				// Clustered throws ArgumentException and the previous grouping stays.
				if (value == ChartGrouping.Clustered)
				{
					throw new ArgumentException(StringTable.GetLabel(-535521279));
				}
				this.grouping = value;
			}
		}

		public ChartAxes Axes
		{
			get
			{
				return base.GetAxes();
			}
		}

		private protected override void CopyFromChart(ExcelChart source)
		{
			base.CopyFromChart(source);
			// The ChartType check comes before the cast, so only a line chart source supplies the
			// marker flag, which is written straight to the field without touching any series.
			if (source.ChartType == ChartType.Line)
			{
				this.showMarkers = ((LineChart)((object)source)).showMarkers;
			}
		}

		protected override string ToStringCore()
		{
			// The string-table suffix is appended only when ShowMarkers reads true.
			return base.ToStringCore() + (this.ShowMarkers ? StringTable.GetLabel(-535521194) : string.Empty);
		}
	}
}
