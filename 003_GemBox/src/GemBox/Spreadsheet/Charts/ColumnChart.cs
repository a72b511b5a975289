namespace GemBox.Spreadsheet.Charts
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;

	/// <summary>
	/// Represents a column chart.
	/// </summary>
	public sealed partial class ColumnChart : ExcelChart
	{
		internal ColumnChart()
		{
			// New column charts start clustered; Standard is never a valid grouping for this type,
			// and the setter rejects it.
			this.czxg = ChartGrouping.Clustered;
			this.czxh = new ids(this);
			this.czxk = new ids(this);
		}

		/// <inheritdoc />
		protected override IList<DataLabelPosition> SupportedDataLabelPositions
		{
			get
			{
				return BarChart.czht;
			}
		}

		/// <inheritdoc />
		protected override DataLabelPosition DefaultDataLabelPosition
		{
			get
			{
				switch (this.Grouping)
				{
					case ChartGrouping.Stacked:
					case ChartGrouping.PercentStacked:
						return DataLabelPosition.Center;
					default:
						return DataLabelPosition.OutsideEnd;
				}
			}
		}

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override EmptyCellDisplayMode DefaultEmptyCellDisplayMode => EmptyCellDisplayMode.Gaps;

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override ChartSeriesCollection SeriesCore => this.czxh;

		/// <inheritdoc />
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected internal override ChartSeriesCollection FilteredSeriesCore => this.czxk;

		internal override ChartGrouping? __n01d5d9e8df3dcda2e2efb67f() =>
			(ChartGrouping?)this.Grouping;

		internal override void __n8c2fe69fe7dff148e5a13b59(ChartGrouping? value)
		{
			// Null and Standard are skipped rather than passed on, because the Grouping setter
			// throws on Standard.
			if (value != null && value != ChartGrouping.Standard)
				this.Grouping = value.Value;
		}

		/// <inheritdoc />
		public override ChartType ChartType => ChartType.Column;

		/// <summary>
		/// Gets or sets the grouping.
		/// </summary>
		public ChartGrouping Grouping
		{
			get
			{
				return this.czxg;
			}
			set
			{
				if (value == ChartGrouping.Standard)
					throw new ArgumentException(dym.atny(1719580921));

				// Changing grouping drops any explicit gap width and overlap, so both fall back to
				// the defaults of the new grouping.
				if (value != this.czxg)
				{
					this.czxi = null;
					this.czxj = null;
				}

				this.czxg = value;
			}
		}

		/// <summary>
		/// Gets chart axes.
		/// </summary>
		public ChartAxes Axes => this.__nb3c4dda4474f5b7d54dcce91();

		/// <summary>
		/// Gets or sets a value that is converted to a percent of the width of a chart column defined by the option axis size that specifies the space provided for a grouping of columns.
		/// </summary>
		public double SeriesGapWidth
		{
			get
			{
				// Null means "not set". The default depends on grouping: clustered gives 2.19 gap
				// and -0.27 overlap; stacked kinds give 1.5 and 1.
				if (this.czxi != null)
					return this.czxi.Value;

				switch (this.czxg)
				{
					case ChartGrouping.Clustered:
						return 2.19;
					default:
						return 1.5;
				}
			}

			set
			{
				// NaN clears the explicit value back to the grouping default. Otherwise the
				// accepted range is 0 to 5 inclusive.
				if (double.IsNaN(value))
					this.czxi = null;

				else if (value < 0 || value > 5)
					throw new ArgumentOutOfRangeException(ibb.bujk(0d, 5d));

				else
					this.czxi = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that is converted to a percent of the chart column width, defined by the option axis size, that specifies the overlap of columns in one grouping.
		/// </summary>
		public double SeriesOverlap
		{
			get
			{
				if (this.czxj != null)
					return this.czxj.Value;

				switch (this.czxg)
				{
					case ChartGrouping.Clustered:
						return -0.27;
					default:
						return 1;
				}
			}

			set
			{
				// NaN clears the explicit value. Otherwise the accepted range is -1 to 1
				// inclusive.
				if (double.IsNaN(value))
					this.czxj = null;

				else if (value < -1 || value > 1)
					throw new ArgumentOutOfRangeException(ibb.bujk(-1d, 1d));

				else
					this.czxj = value;
			}
		}

		private protected override void __na9fd2233986903bc8de2282e(ExcelChart other)
		{
			base.__na9fd2233986903bc8de2282e(other);

			// From another column chart the nullable fields are copied, so "not set" stays unset.
			// From a bar chart the resolved values are copied and become explicit. Other chart
			// types leave both fields unchanged.
			switch (other.ChartType)
			{
				case ChartType.Column:
					var columChart = (ColumnChart)other;
					this.czxi = columChart.czxi;
					this.czxj = columChart.czxj;
					break;
				case ChartType.Bar:
					var barChart = (BarChart)other;
					this.czxi = barChart.SeriesGapWidth;
					this.czxj = barChart.SeriesOverlap;
					break;
			}
		}

		internal override void __n5db586b9cc1bae09b51142a0()
		{
			base.__n5db586b9cc1bae09b51142a0();
			// Runs after the base reset, so gap width and overlap return to their grouping
			// defaults.
			this.czxi = null;
			this.czxj = null;
		}
	}
}
