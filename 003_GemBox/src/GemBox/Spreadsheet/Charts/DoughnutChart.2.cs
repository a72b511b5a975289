/*
 * A doughnut chart that has no axes and no grouping: the overrides for axes, the axis-related
 * value and grouping return null and ignore writes. Two separate `bak` collections back
 * `SeriesCore` and `FilteredSeriesCore`. `HoleSize` and `FirstSliceAngle` are plain stored
 * integers. Two overrides take the object built by the base class, adjust it and return it. The
 * reset override also makes the legend visible at the bottom.
 */
namespace GemBox.Spreadsheet.Charts
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	/// <summary>
	/// Represents a doughnut chart.
	/// </summary>
	public sealed partial class DoughnutChart : ExcelChart
	{
		/// <summary>
		/// Creates two distinct collections: the first is returned by `SeriesCore`, the second by
		/// `FilteredSeriesCore`.
		/// </summary>
		internal DoughnutChart()
		{
			this.daed = new bak(this);
			this.daee = new bak(this);
		}

		/// <inheritdoc />
		protected override IList<DataLabelPosition> SupportedDataLabelPositions =>
			Array.Empty<DataLabelPosition>();

		/// <inheritdoc />
		protected override DataLabelPosition DefaultDataLabelPosition =>
			DataLabelPosition.Center;

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override bool IsAutoDisplayTitleVisible => this.Series.Count > 0 && !this.Series[0].czph();

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override EmptyCellDisplayMode DefaultEmptyCellDisplayMode => EmptyCellDisplayMode.Gaps;

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override ChartSeriesCollection SeriesCore => this.daed;

		/// <summary>
		/// These overrides give null and discard any value written. Code reading axes or grouping
		/// through the base class therefore always gets null for this chart.
		/// </summary>
		internal override mkc __n030ecdda2b3b0258b2597ae5() => null;

		internal override void __n665c93843f1b33031cc43c9d(mkc value) { }

		internal override ChartAxes __nb3c4dda4474f5b7d54dcce91() => null;

		internal override void __n9c3dec1e43b5d24b59e70bee(ChartAxes value) { }

		internal override ChartGrouping? __n01d5d9e8df3dcda2e2efb67f() => null;

		internal override void __n8c2fe69fe7dff148e5a13b59(ChartGrouping? value) { }

		/// <inheritdoc />
		public override ChartType ChartType => ChartType.Doughnut;

		/// <summary>
		/// Gets or sets a value that specifies the size of the hole in the doughnut chart.
		/// </summary>
		public int HoleSize
		{
			get
			{
				return this.daef;
			}
			// Any integer is stored; no range check is made here.
			set
			{
				this.daef = value;
			}
		}

		/// <summary>
		/// Gets or sets the angle of rotation (in degrees) from 0 to 360.
		/// </summary>
		public int FirstSliceAngle
		{
			get
			{
				return this.daeg;
			}
			// The 0 to 360 range in the summary is not enforced; any integer is stored.
			set
			{
				this.daeg = value;
			}
		}

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected internal override ChartSeriesCollection FilteredSeriesCore => this.daee;

		internal override mn __n59b7aaedb5e58d18ffc2e194()
		{
			var solidFill = base.__n59b7aaedb5e58d18ffc2e194();

			// The flag is set on every result, with no condition.
			solidFill.pxm().awok(true);

			return solidFill;
		}

		internal override mn __n6cfe91392a7b90ad7563f2f3()
		{
			var solidFill = base.__n6cfe91392a7b90ad7563f2f3();

			// This and the next condition run only when `daer` is null or its `pxm().awoj()` is
			// null. Otherwise the object from the base is left unchanged before the layout step.
			if (this.daer?.pxm().awoj() == null)
				solidFill.pxm().awok(true);

			if (this.daer?.pxm().awoj() == null)
				solidFill.pxm().awom(dym.atny(1719567834));

			// Builds a single layout entry: one `dbu` holding two string pairs, wrapped in a `fem`
			// and stored under one key of a new `atd`. That `atd` is then attached to the result.
			var defaultLayout = new atd();
			var layoutEntry = new fem();
			var layoutItems = new List<dbu>();
			var layoutItem = new dbu();
			layoutItem.aoab(new List<Tuple<string, string>>()
			{
				new Tuple<string, string>(dym.atny(1719567573), dym.atny(1719567563)),
				new Tuple<string, string>(dym.atny(1719567134), dym.atny(1719567118)),
			});
			layoutItems.Add(layoutItem);
			layoutEntry.bbsv(layoutItems);
			defaultLayout.xyh()[dym.atny(1719567526)] = layoutEntry;
			solidFill.pxj(defaultLayout);

			return solidFill;
		}

		internal override void __n5db586b9cc1bae09b51142a0()
		{
			// The base reset runs first, so the legend settings below override whatever it sets.
			base.__n5db586b9cc1bae09b51142a0();

			this.Legend.IsVisible = true;
			this.Legend.Position = ChartLegendPosition.Bottom;
		}
	}
}
