/*
 * Defines an area chart on top of ExcelChart. The constructor creates two series lists, which the
 * base reaches through the overridden SeriesCore and FilteredSeriesCore properties. The chart also
 * overrides the defaults for data label position, empty-cell display and axis tick marks. The
 * public Grouping setter throws on Clustered, while the internal SetGrouping ignores null and
 * Clustered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace GemBox.Spreadsheet.Charts
{
	public sealed class AreaChart : ExcelChart
	{
		internal AreaChart()
		{
			series = new ChartSeriesList(this);
			filteredSeries = new ChartSeriesList(this);
		}
		protected override IList<DataLabelPosition> SupportedDataLabelPositions
		{
			get
			{
				// An empty array means no data label position is offered as a choice for this
				// chart.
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
				return series;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected internal override ChartSeriesCollection FilteredSeriesCore
		{
			get
			{
				return filteredSeries;
			}
		}
		internal override ChartGrouping? GetGrouping()
		{
			return new ChartGrouping?(Grouping);
		}
		internal override void SetGrouping(ChartGrouping? grouping)
		{
			// Null or Clustered leaves the current Grouping unchanged rather than throwing as the
			// public setter does.
			if (grouping.HasValue && grouping.Value != ChartGrouping.Clustered)
			{
				Grouping = grouping.Value;
			}
		}
		internal override bool SupportsGrouping()
		{
			return true;
		}
		public override ChartType ChartType
		{
			get
			{
				return global::GemBox.Spreadsheet.Charts.ChartType.Area;
			}
		}
		public ChartGrouping Grouping
		{
			get
			{
				return grouping;
			}
			set
			{
				if (value == ChartGrouping.Clustered)
				{
					throw new ArgumentException(ResourceStrings.GetString(-535523534));
				}
				grouping = value;
			}
		}
		public ChartAxes Axes
		{
			get
			{
				return base.GetAxes();
			}
		}
		internal override DataLabelsHolder CreateSeriesFormat()
		{
			DataLabelsHolder holder = base.CreateSeriesFormat();
			// Clears the position set by the base, so new series labels carry no explicit
			// position.
			holder.GetDataLabels().SetPosition(null);
			return holder;
		}
		internal override DataLabelsHolder CreateDataPointFormat()
		{
			DataLabelsHolder holder = base.CreateDataPointFormat();
			holder.GetDataLabels().SetPosition(null);
			return holder;
		}
		internal override ChartAxis ApplyAxisDefaults(ChartAxis axis)
		{
			base.ApplyAxisDefaults(axis);
			// Tick marks are set outside only when the parent chart is not a ComboChart; inside a
			// combo the base defaults stay.
			if (!((object)parentChart is ComboChart))
			{
				axis.MajorTickMarkType = TickMarkType.Outside;
			}
			return axis;
		}
	}
}
