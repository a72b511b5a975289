/*
 * Models a doughnut chart as an ExcelChart with its own series collection and a separate filtered
 * collection, both created empty in the constructor and handed to the base class through
 * SeriesCore and FilteredSeriesCore. There is no chart data, axes or grouping here: the getters
 * return null and the setters discard their value. Hole size and first slice angle are stored
 * exactly as given. Label and legend defaults call the base factory first and then adjust what it
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Spreadsheet.Charts
{
	public sealed class DoughnutChart : ExcelChart
	{
		private DoughnutSeriesCollection series;
		private DoughnutSeriesCollection filteredSeries;
		private int holeSize;
		private int firstSliceAngle;

		internal DoughnutChart()
		{
			this.series = new DoughnutSeriesCollection(this);
			this.filteredSeries = new DoughnutSeriesCollection(this);
		}

		/// <summary>
		/// An empty list: this chart offers no supported data label positions.
		/// </summary>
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
		protected override bool IsAutoDisplayTitleVisible
		{
			get
			{
				// The automatic title shows only when at least one series exists and the first has
				// no custom name; with zero series the count check stops before indexing.
				return this.Series.Count > 0 && !this.Series[0].HasCustomName();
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
				return this.series;
			}
		}

		internal override ChartDataSource GetChartData()
		{
			return null;
		}

		internal override void SetChartData(ChartDataSource value)
		{
		}

		internal override ChartAxes GetAxes()
		{
			return null;
		}

		internal override void SetAxes(ChartAxes value)
		{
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
				return global::GemBox.Spreadsheet.Charts.ChartType.Doughnut;
			}
		}

		/// <summary>
		/// Stored without any range check, so negative or large values are kept as given.
		/// </summary>
		public int HoleSize
		{
			get
			{
				return this.holeSize;
			}
			set
			{
				this.holeSize = value;
			}
		}

		public int FirstSliceAngle
		{
			get
			{
				return this.firstSliceAngle;
			}
			set
			{
				this.firstSliceAngle = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected internal override ChartSeriesCollection FilteredSeriesCore
		{
			get
			{
				return this.filteredSeries;
			}
		}

		internal override DataLabelsHolder CreateDefaultDataLabels()
		{
			DataLabelsHolder labels = base.CreateDefaultDataLabels();
			// Sets the show flag explicitly to true rather than leaving it unset.
			labels.GetOptions().SetShowFlag(new bool?(true));
			return labels;
		}

		internal override DataLabelsHolder CreateSeriesDataLabels()
		{
			DataLabelsHolder labels = base.CreateSeriesDataLabels();
			DataLabelsHolder holder = this.dataLabels;
			// Only when chart-level labels are missing or leave their show flag unset is the
			// series flag forced to true; an explicit chart-level true or false leaves it alone.
			if ((holder == null || !holder.GetOptions().GetShowFlag().HasValue))
			{
				labels.GetOptions().SetShowFlag(new bool?(true));
			}
			DataLabelsHolder holder2 = this.dataLabels;
			if ((holder2 == null || !holder2.GetOptions().GetShowFlag().HasValue))
			{
				labels.GetOptions().SetText(StringTable.GetLabel(-535522048));
			}
			// Builds a fresh extension bag with one string-table key mapped to a single item of
			// two string pairs, so each call's labels get their own bag.
			PropertyBag propertyBag = new PropertyBag();
			IDictionary<string, ItemCollection3> entries = propertyBag.GetEntries();
			string key = StringTable.GetLabel(-535522284);
			ItemCollection3 items = new ItemCollection3();
			List<PropertyBag3> itemList = new List<PropertyBag3>();
			PropertyBag3 pairs = new PropertyBag3();
			pairs.SetPairs(new List<Tuple<string, string>>
			{
				new Tuple<string, string>(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535522241)),
				new Tuple<string, string>(StringTable.GetLabel(-535522228), StringTable.GetLabel(-535522180))
			});
			itemList.Add(pairs);
			items.SetItems(itemList);
			entries[key] = items;
			labels.SetExtensions(propertyBag);
			return labels;
		}

		internal override void ApplyDefaultLegend()
		{
			base.ApplyDefaultLegend();
			// After the base defaults, the legend is made visible and placed at the bottom.
			base.Legend.IsVisible = true;
			base.Legend.Position = ChartLegendPosition.Bottom;
		}
	}
}
