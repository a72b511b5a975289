namespace GemBox.Spreadsheet.Charts
{
	#region LineChartSeriesCollection

	/// <summary>
	/// Defines a collection of <see cref="LineChartSeries"/>.
	/// </summary>
	public sealed class LineChartSeriesCollection : ChartSeriesCollection<LineChartSeries>
	{
		#region Constructors

		/// <summary>
		/// The owner is fixed here and GetOwner casts it back to LineChart, so only a LineChart may
		/// own this collection.
		/// </summary>
		internal LineChartSeriesCollection(LineChart owner) : base(owner)
		{
		}

		#endregion

		#region Methods

		internal LineChart GetOwner()
		{
			return (LineChart) this.GetOwnerCore();
		}

		/// <summary>
		/// Creates a new series of this collection.
		/// </summary>
		/// <returns>A new series of this collection.</returns>
		protected override LineChartSeries CreateItem()
		{
			var item = new LineChartSeries();
			// New series get their own data only when the chart has shared data; otherwise
			// seriesData stays as the new series set it. The null-conditional also covers a
			// missing owner.
			if (this.GetOwner()?.sharedData != null)
				item.seriesData = this.GetOwner().CreateSeriesData();
			return item;
		}

		#endregion
	}

	#endregion

	#region ScatterChartSeriesCollection

	/// <summary>
	/// Defines a collection of <see cref="ScatterChartSeries"/>.
	/// </summary>
	public sealed class ScatterChartSeriesCollection : ChartSeriesCollection<ScatterChartSeries>
	{
		#region Constructors

		/// <summary>
		/// GetOwner casts the owner back to ScatterChart, so the owner passed here must be one.
		/// </summary>
		internal ScatterChartSeriesCollection(ScatterChart owner) : base(owner)
		{
		}

		#endregion

		#region Methods

		internal ScatterChart GetOwner()
		{
			return (ScatterChart) this.GetOwnerCore();
		}

		/// <summary>
		/// Creates a new series of this collection.
		/// </summary>
		/// <returns>A new series of this collection.</returns>
		protected override ScatterChartSeries CreateItem()
		{
			var item = new ScatterChartSeries();
			// Same rule as for line charts: series data is created from the owner only while the
			// scatter chart has shared data.
			if (this.GetOwner()?.sharedData != null)
				item.seriesData = this.GetOwner().CreateSeriesData();
			return item;
		}

		#endregion
	}

	#endregion
}
