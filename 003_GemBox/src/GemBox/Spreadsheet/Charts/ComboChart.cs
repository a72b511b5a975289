namespace GemBox.Spreadsheet.Charts
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	/// <summary>
	/// Represents a combo chart.
	/// </summary>
	public sealed partial class ComboChart : ExcelChart, mif, dyi, IEnumerable, IEnumerable<ExcelChart>
	{
		internal ComboChart()
		{
			this.czxl = new List<ExcelChart>();
			// The second collection is built with the flag set and serves as the filtered series
			// view.
			this.czxm = new hgc(this, false);
			this.czxn = new hgc(this, true);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComboChart" /> class.
		/// </summary>
		internal ComboChart(ExcelChart firstChart) : this()
		{
			// The first chart goes through dagt before it is added at the combo's own position,
			// which is the same order AddCore uses.
			this.dafu(firstChart.daft());
			this.dagt(firstChart);
			this.czxp(firstChart);
		}

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override ChartSeriesCollection SeriesCore => this.czxm;

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected internal override ChartSeriesCollection FilteredSeriesCore => this.czxn;

		ExcelWorksheet/*!*/ dyi.__n0a4ec87639dd39da0f1d37bf() =>
			this.Worksheet;

		fbn dyi.__n28311424eefbecb1ef4a91b8() =>
			this.dbym();

		/// <summary>
		/// A combo holds no axes of its own; the getter is always null and assignments are
		/// discarded.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override ChartAxes dgec { get => null; set { } }

		/// <inheritdoc />
		public override ChartType ChartType => ChartType.Combo;

		/// <summary>
		/// Gets the number of charts contained in the <see cref="ComboChart" />.
		/// </summary>
		public int Count => this.czxl.Count;

		/// <summary>
		/// Gets the chart at the specified zero-based index.
		/// </summary>
		/// <param name="index">The zero-based index of the chart to get.</param>
		/// <returns>The chart at the specified index.</returns>
		public ExcelChart this[int index] => this.czxl[index];

		IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<ExcelChart>)this.czxl).GetEnumerator();

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override EmptyCellDisplayMode DefaultEmptyCellDisplayMode => EmptyCellDisplayMode.Gaps;

		/// <summary>
		/// A combo has no grouping; reads give null and writes are ignored.
		/// </summary>
		internal override ChartGrouping? __n01d5d9e8df3dcda2e2efb67f() =>
			null;

		internal override void __n8c2fe69fe7dff148e5a13b59(ChartGrouping? value) { }

		void dyi.__n7a3a8d36667debe48422a86d(ExcelDrawing item, ExcelDrawingPosition position, bool isResize) =>
			this.AddCore((ExcelChart)item, position, isResize);

		void dyi.__nfffb5c7f488132efa37eb71e(ref int index, ref int deltaPosition) =>
			ExcelDrawingCollection<ExcelChart>.dbyz(this.czxl, ref index, ref deltaPosition);

		void mif.__n01c14a897f59da27155c43ff(int index, ExcelChart value) =>
			this.czxl[index] = value;

		/// <summary>
		/// True when any contained chart reports true for the row range; false for an empty combo.
		/// </summary>
		internal override bool __ne86fe7578dbcfa8321bad113(long startRowIndex, long endRowIndex) =>
			this.czxl.Any(x => x.__ne86fe7578dbcfa8321bad113(startRowIndex, endRowIndex));

		private ExcelChart AddCore(ExcelChart item, ExcelDrawingPosition position, bool isResize)
		{
			// Combos cannot be nested.
			if (item.ChartType == ChartType.Combo)
				throw new InvalidOperationException(dym.atny(1719568131));

			this.dagt(item);
			// The chart is placed at the given position before it is appended, so the list holds
			// only charts that are already positioned.
			ExcelDrawingCollection<ExcelChart>.dbyx(this, item, position, isResize);
			this.czxl.Add(item);
			return item;
		}

		internal void czxp(ExcelChart item) =>
			this.AddCore(item, this.Position, false);

		/// <summary>
		/// Determines whether a chart is in the <see cref="ComboChart" />.
		/// </summary>
		/// <param name="item">The chart to locate in the <see cref="ComboChart" />.</param>
		/// <returns>true if item is found in the <see cref="ComboChart" />; otherwise, false.</returns>
		public bool Contains(ExcelChart item) =>
			ReferenceEquals(this, item?.dgeh);

		/// <summary>
		/// Determines the index of a specific item in the <see cref="ComboChart" />.
		/// </summary>
		/// <param name="item">The chart to locate in the <see cref="ComboChart" />.</param>
		/// <returns>The index of item if found in the <see cref="ComboChart" />; otherwise, -1.</returns>
		public int IndexOf(ExcelChart item)
		{
			// Contains compares the chart's dgeh owner by reference. A null item, or a chart owned
			// by another combo, gives -1 without scanning the list.
			if (!this.Contains(item))
				return -1;

			return this.czxl.IndexOf(item);
		}

		/// <summary>
		/// Adds a new chart to the end of the <see cref="ComboChart" />.
		/// </summary>
		/// <param name="chartType">The type of the chart.</param>
		/// <returns>The created chart.</returns>
		public ExcelChart Add(ChartType chartType) =>
			this.AddCore(ExcelChartCollection.dalc(chartType), this.Position, false);

		/// <summary>
		/// Adds a new chart to the end of the <see cref="ComboChart" />.
		/// </summary>
		/// <param name="chartType">The type of the chart.</param>
		/// <param name="chartGrouping">The grouping of the bar/column chart.</param>
		/// <returns>The created chart.</returns>
		public ExcelChart Add(ChartType chartType, ChartGrouping chartGrouping) =>
			this.Add(chartType).dagu(chartGrouping);

		/// <summary>
		/// Adds a new chart to the end of the <see cref="ComboChart" />.
		/// </summary>
		/// <typeparam name="T">The type of the chart.</typeparam>
		/// <returns>The created chart.</returns>
		public T Add<T>() where T : ExcelChart => (T)(ExcelChart)
			this.AddCore(ExcelChartCollection.dalc(ExcelChartCollection.dald(typeof(T))), this.Position, false);

		/// <summary>
		/// Adds a new chart to the end of the <see cref="ComboChart" />.
		/// </summary>
		/// <typeparam name="T">The type of the chart.</typeparam>
		/// <param name="chartGrouping">The grouping of the bar/column chart.</param>
		/// <returns>The created chart.</returns>
		public T Add<T>(ChartGrouping chartGrouping) where T : ExcelChart =>
			(T)base.Add<T>().dagu(chartGrouping);

		/// <summary>
		/// Removes the first occurrence of a specific chart from the <see cref="ComboChart" />.
		/// </summary>
		/// <param name="item">The chart to remove from the <see cref="ComboChart" />.</param>
		/// <returns>true if item is successfully removed; otherwise, false. This method also returns false if item is not found in the <see cref="ComboChart" />.</returns>
		public bool Remove(ExcelChart item)
		{
			var index = this.IndexOf(item);
			if (index < 0)
				return false;

			this.RemoveAt(index);
			return true;
		}

		/// <summary>
		/// Removes the <see cref="ComboChart" /> item at the specified zero-based index.
		/// </summary>
		/// <param name="index">The zero-based index of the chart item to remove.</param>
		public void RemoveAt(int index)
		{
			// dbyy runs before the list removal. A bad index throws from the list indexer before
			// anything is changed.
			ExcelDrawingCollection<ExcelChart>.dbyy(this.czxl[index]);
			this.czxl.RemoveAt(index);
		}

		/// <summary>
		/// Returns an enumerator that iterates through the <see cref="ComboChart" />.
		/// </summary>
		/// <returns>An enumerator that iterates through the <see cref="ComboChart" />.</returns>
		public IEnumerator<ExcelChart> GetEnumerator() => this.czxl.GetEnumerator();

		/// <summary>
		/// True only when this chart's axes are not shared. No other chart may use this chart's
		/// dgen id as its dgem id, and no other chart's dgem id may equal the id brp.aexa derives
		/// from it.
		/// </summary>
		internal bool czxq(ExcelChart chart)
		{
			if (!this.czxl.Contains(chart))
				throw new ArgumentException(dym.atny(1719568199));

			var catAxisId = brp.aexa(chart.dgen.czkh());
			var anyCategoryAxisMatches = this.Any(x => x != chart && chart.dgen.czkh() == x.dgem.czkh());
			var anyValueAxisMatches = this.Any(x => x != chart && x.dgem.czkh() == catAxisId);
			return !anyCategoryAxisMatches && !anyValueAxisMatches;
		}

		/// <summary>
		/// Moves a chart onto the secondary axis. It requires a contained chart that is not already
		/// there and whose axes are not shared with another chart.
		/// </summary>
		internal bool czxr(ExcelChart chart)
		{
			var first = chart;
			if (!this.czxl.Contains(first))
				throw new ArgumentException(dym.atny(1719568199));

			if (first.UseSecondaryAxis)
				throw new ArgumentException(dym.atny(1719568271));

			if (!this.czxq(first))
				throw new ArgumentException(dym.atny(1719568341));

			// The list always contains the chart, so this is never vacuous. When every other chart
			// is already secondary, they are all reset to primary instead, and false is returned.
			if (this.All(x => ReferenceEquals(x, first) || x.UseSecondaryAxis))
			{
				foreach (var item in this)
					if (!ReferenceEquals(item, first))
						item.UseSecondaryAxis = false;

				return false;
			}

			// Reuses the axes of the first chart already on the secondary axis. The chart itself
			// is excluded because its flag is still false.
			var nextWithAxis = this.FirstOrDefault(x => x.UseSecondaryAxis);

			if (nextWithAxis != null)
			{
				first.dgem = nextWithAxis.dgem;
				first.dgen = nextWithAxis.dgen;
			}
			else if (first.dgem != null && first.dgen != null)
			{
				var valAxis = first.dgem.czkt();
				valAxis.IsVisible = false;
				valAxis.MajorGridlines.IsVisible = false;
				valAxis.MinorGridlines.IsVisible = false;
				// New ids are placed above every id in use. For example, if the highest existing
				// id is 7, the value axis gets 8 and the category axis 9.
				valAxis.czkm(this.Max(x => x.__n030ecdda2b3b0258b2597ae5().Max(y => y.czkl())) + 1);

				var catAxis = first.dgen.czkt();
				catAxis.MajorGridlines.IsVisible = false;
				catAxis.MinorGridlines.IsVisible = false;
				catAxis.czki(brp.aexa(catAxis.czkh()));
				catAxis.czkm(valAxis.czkl() + 1);
				catAxis.czkk(true);
				catAxis.CrossType = AxisCrossType.Automatic;

				first.dgem = valAxis;
				first.dgen = catAxis;
			}

			return true;
		}

		/// <summary>
		/// Moves a chart back to the primary axis. It requires a contained chart that is currently
		/// secondary and whose axes are not shared.
		/// </summary>
		internal void czxs(ExcelChart chart)
		{
			if (!this.czxl.Contains(chart))
				throw new ArgumentException(dym.atny(1719568199));

			if (!chart.UseSecondaryAxis)
				throw new ArgumentException(dym.atny(1719567873));

			if (!this.czxq(chart))
				throw new ArgumentException(dym.atny(1719567945));

			// Reuses the axes of the first chart on the primary axis. The chart itself is excluded
			// because its flag is still true.
			var nextWithoutAxis = this.FirstOrDefault(x => !x.UseSecondaryAxis);

			if (nextWithoutAxis != null)
			{
				chart.dgem = nextWithoutAxis.dgem;
				chart.dgen = nextWithoutAxis.dgen;
			}
			else if (chart.dgem != null && chart.dgen != null)
			{
				var valAxis = chart.dgem.czkt();
				valAxis.IsVisible = true;
				valAxis.MajorGridlines.IsVisible = true;
				valAxis.MinorGridlines.IsVisible = true;
				valAxis.MajorTickMarkType = TickMarkType.Outside;
				// Same id scheme as the secondary case: one above the highest existing id, then
				// one more for the category axis.
				valAxis.czkm(this.Max(x => x.__n030ecdda2b3b0258b2597ae5().Max(y => y.czkl())) + 1);

				var catAxis = chart.dgen.czkt();
				catAxis.MajorGridlines.IsVisible = true;
				catAxis.MinorGridlines.IsVisible = true;
				catAxis.MajorTickMarkType = TickMarkType.Outside;
				catAxis.MinorTickMarkType = TickMarkType.None;
				catAxis.czki(brp.aexa(catAxis.czkh()));
				catAxis.czkm(valAxis.czkl() + 1);
				catAxis.czkk(false);

				chart.dgem = valAxis;
				chart.dgen = catAxis;
			}
		}
	}
}
