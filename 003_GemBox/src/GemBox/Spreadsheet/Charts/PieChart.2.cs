/*
 * Defines the pie chart type. It has no axes, plot options or grouping: those overrides return
 * null and ignore writes. Data labels are limited to four positions, with best fit as the default.
 * Format options turn on per-slice colors by default. When options are saved, vary-colors and a
 * style reference are added unless the loaded options already set vary-colors, and a fixed pivot
 * format entry is always attached. Defaults show the legend at the bottom.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Spreadsheet.Charts
{
	#region PieChart

	/// <summary>
	/// Specifies pie chart.
	/// </summary>
	public sealed class PieChart : ExcelChart
	{
		internal PieChart()
		{
			// Two separate caches bound to this chart: the first backs SeriesCore (the public
			// Series), the second backs FilteredSeriesCore, so filtering never alters the main
			// collection.
			this.seriesCache = new ChartSeriesCollectionCache(this);
			this.filteredSeriesCache = new ChartSeriesCollectionCache(this);
		}

		#region Constants and Fields

		/// <summary>
		/// Only these four positions are accepted for pie data labels; the default BestFit is among
		/// them.
		/// </summary>
		static readonly DataLabelPosition[] supportedDataLabelPositions
			= new DataLabelPosition[]
			{		DataLabelPosition.Center, DataLabelPosition.InsideEnd,
					DataLabelPosition.OutsideEnd, DataLabelPosition.BestFit };

		readonly ChartSeriesCollectionCache seriesCache;

		readonly ChartSeriesCollectionCache filteredSeriesCache;

		/// <summary>
		/// Stored exactly as assigned, with no range check or normalization, so a value of 400
		/// stays 400.
		/// </summary>
		int firstSliceAngle;

		#endregion

		#region Properties

		// \cond 0
		protected override IList<DataLabelPosition> SupportedDataLabelPositions
		{
			get { return supportedDataLabelPositions; }
		}
		// \endcond

		// \cond 0
		protected override DataLabelPosition DefaultDataLabelPosition => DataLabelPosition.BestFit;
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override bool IsAutoDisplayTitleVisible
		{
			// The title is only auto-visible when at least one series exists and the first one has
			// not deleted its auto title; the count check avoids indexing an empty collection.
			get { return this.Series.Count > 0 && !this.Series[0].IsAutoTitleDeleted(); }
		}
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override EmptyCellDisplayMode DefaultEmptyCellDisplayMode
		{
			get { return EmptyCellDisplayMode.Gaps; }
		}
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override ChartSeriesCollection SeriesCore
		{
			get { return this.seriesCache; }
		}
		// \endcond

		// \cond 0
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected internal override ChartSeriesCollection FilteredSeriesCore
		{
			get { return this.filteredSeriesCache; }
		}
		// \endcond

		// \cond 0
		internal override ChartPlotOptions PlotOptions
		{
			// A pie has no plot options: the getter always yields null and assignments are
			// discarded without error.
			get { return null; }
			set { }
		}
		// \endcond

		// \cond 0
		internal override ChartAxes AxesCore
		{
			get { return null; }
			set { }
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
			get { return ChartType.Pie; }
		}

		/// <summary>
		/// Gets or sets the angle of the first pie slice, in degrees, in a clockwise direction.
		/// </summary>
		/// <value>The default value is <c>0</c>.</value>
		public int FirstSliceAngle
		{
			get { return this.firstSliceAngle; }
			set { this.firstSliceAngle = value; }
		}

		// \cond 0
		internal override ChartFormatOptions CreateDefaultFormatOptions()
		{
			var value = base.CreateDefaultFormatOptions();

			// Vary-colors is switched on so each slice gets its own color by default.
			value.GetExtension().SetVaryColors(true);

			return value;
		}
		// \endcond

		// \cond 0
		internal override ChartFormatOptions CreateSavedFormatOptions()
		{
			var value = base.CreateSavedFormatOptions();

			// Vary-colors is forced on only when nothing was loaded or the loaded options left it
			// unset; if a loaded value exists, the result keeps whatever the base call produced.
			if (this.loadedFormatOptions is null || !this.loadedFormatOptions.GetExtension().GetVaryColors().HasValue)
				value.GetExtension().SetVaryColors(true);

			// Uses the same condition as the vary-colors step, so the style reference is added in
			// exactly the same cases.
			if (this.loadedFormatOptions is null || !this.loadedFormatOptions.GetExtension().GetVaryColors().HasValue)
				value.GetExtension().SetStyleReference(StringTable.Get(-84600918));

			{
				// Builds a pivot format set with one named entry holding a single rule of two
				// property pairs; it is attached whether or not options were loaded.
				PivotFormatData defaultPivotFormat = new PivotFormatData();

				{
					IDictionary<string, PivotFormat> pivotFormats = defaultPivotFormat.GetFormats();

					string category0Name = StringTable.Get(-84601130);
					var pivotFormat = new PivotFormat();
					var rules = new List<PivotFormatRule>();
					var rule = new PivotFormatRule();
					rule.SetProperties(new List<Tuple<string, string>>()
					{
						new Tuple<string, string>(StringTable.Get(-84601183), StringTable.Get(-84601157)),
						new Tuple<string, string>(StringTable.Get(-84600466), StringTable.Get(-84600450)),
					});
					rules.Add(rule);
					pivotFormat.SetRules(rules);
					// Indexer assignment replaces any existing entry under this key instead of
					// throwing on a duplicate.
					pivotFormats[category0Name] = pivotFormat;
				}

				value.SetPivotFormats(defaultPivotFormat);
			}

			return value;
		}
		// \endcond

		// \cond 0
		internal override void SetDefaults()
		{
			base.SetDefaults();

			// Runs after the base defaults so these legend settings override whatever the base
			// set.
			this.Legend.IsVisible = true;
			this.Legend.Position = ChartLegendPosition.Bottom;
		}
		// \endcond

		#endregion
	}

	#endregion
}
