/*
 * A line chart that keeps two `LineChartSeriesCollection` instances, one for all series and one
 * for filtered series. `SmoothLines` and `ShowMarkers` are chart-level views: they are computed
 * from the series and, when set, pushed down to each series. Grouping accepts any value except
 * `Clustered`. The empty-cell default depends on that grouping. Copying from another line chart
 * also carries over the stored marker flag.
 */
namespace GemBox.Spreadsheet.Charts
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	/// <summary>
	/// Represents a line chart.
	/// </summary>
	public sealed partial class LineChart : ExcelChart
	{
		/// <summary>
		/// Five label positions are supported; other values are outside this list.
		/// </summary>
		private static readonly DataLabelPosition[] supportedPositions = new[] { DataLabelPosition.Center, DataLabelPosition.Left, DataLabelPosition.Right, DataLabelPosition.Top, DataLabelPosition.Bottom };

		internal LineChart()
		{
			this.SetSeries(new LineChartSeriesCollection(this));
			this.SetFilteredSeries(new LineChartSeriesCollection(this));
		}

		/// <summary>
		/// Gets the collection of line chart series.
		/// </summary>
		public LineChartSeriesCollection Series => this.dali;

		private void SetSeries(LineChartSeriesCollection value) =>
			this.dali = value;

		internal LineChartSeriesCollection dall() =>
			this.dalj;

		private void SetFilteredSeries(LineChartSeriesCollection value) =>
			this.dalj = value;

		/// <summary>
		/// Gets or sets a value indicating whether to use the smooth line.
		/// </summary>
		public bool SmoothLines
		{
			// `All` over an empty collection is true, so a chart with no series reports smooth
			// lines. The setter writes each existing series and keeps no chart-level value.
			get => this.Series.All(x => x.SmoothLine);
			set
			{
				foreach (var serie in this.Series)
					serie.SmoothLine = value;
			}
		}

		/// <inheritdoc />
		protected override IList<DataLabelPosition> SupportedDataLabelPositions => supportedPositions;

		/// <inheritdoc />
		protected override DataLabelPosition DefaultDataLabelPosition =>
			DataLabelPosition.Right;

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override EmptyCellDisplayMode DefaultEmptyCellDisplayMode =>
			this.Grouping == ChartGrouping.Standard ? EmptyCellDisplayMode.Gaps : EmptyCellDisplayMode.Zero;

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override ChartSeriesCollection SeriesCore => this.Series;

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected internal override ChartSeriesCollection FilteredSeriesCore => this.dall();

		internal override ChartGrouping? __n01d5d9e8df3dcda2e2efb67f() =>
			(ChartGrouping?)this.Grouping;

		/// <summary>
		/// Null and `Clustered` are silently skipped here, so this path never reaches the exception
		/// thrown by the `Grouping` setter.
		/// </summary>
		internal override void __n8c2fe69fe7dff148e5a13b59(ChartGrouping? value)
		{
			if (value != null && value != ChartGrouping.Clustered)
				this.Grouping = value.Value;
		}

		/// <inheritdoc />
		public override ChartType ChartType => ChartType.Line;

		/// <summary>
		/// Gets or sets a value indicating whether to use marker.
		/// </summary>
		public bool ShowMarkers
		{
			get
			{
				// The stored flag is used only when there are no series, or no series has `damr()`
				// true. Otherwise the result is whether some series with `damr()` true has a
				// marker other than `None`. For example, if one such series has an `Auto` marker,
				// the result is true even when `dalh` is false.
				if (this.Series.Count != 0)
				{
					if (!this.Series.All(x => !x.damr()))
						return this.Series.Any(x => x.damr() && x.Marker.MarkerType != MarkerType.None);
				}

				return this.dalh;
			}
			set
			{
				// When turning markers on, only series whose marker is `None` become `Auto`, so
				// explicit marker types are kept. Turning markers off sets every series to `None`.
				this.dalh = value;
				foreach (var serie in this.Series)
				{
					if (this.dalh)
					{
						if (serie.Marker.MarkerType == MarkerType.None)
							serie.Marker.MarkerType = MarkerType.Auto;
					}
					else
					{
						serie.Marker.MarkerType = MarkerType.None;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the grouping.
		/// </summary>
		public ChartGrouping Grouping
		{
			get
			{
				return this.dalg;
			}
			set
			{
				if (value == ChartGrouping.Clustered)
					throw new ArgumentException(dym.atny(1719566553));

				this.dalg = value;
			}
		}

		/// <summary>
		/// Gets chart axes.
		/// </summary>
		public ChartAxes Axes => this.__nb3c4dda4474f5b7d54dcce91();

		private protected override void __na9fd2233986903bc8de2282e(ExcelChart other)
		{
			base.__na9fd2233986903bc8de2282e(other);

			// Only another line chart supplies the marker flag; other chart types leave `dalh` as
			// it was.
			if (other.ChartType == ChartType.Line)
				this.dalh = ((LineChart)other).dalh;
		}

		/// <summary>
		/// Extra text is appended only when `ShowMarkers` is true.
		/// </summary>
		protected override string ToStringCore() => string.Concat(
			 base.ToStringCore(),
			 this.ShowMarkers ? dym.atny(1719566564) : string.Empty);
	}
}
