namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a collection of <see cref="ScatterChartSeries"/> objects that are part of a <see cref="ScatterChart"/>.
	/// </summary>
	/// <seealso cref="ScatterChartSeries"/>
	public sealed class ScatterChartSeriesCollection
	: 
	ChartSeriesCollection<ScatterChartSeries>
	{
		#region ScatterChartSeriesCollection

		internal ScatterChartSeriesCollection(ScatterChart owner) : base(owner) {}

		#region Properties

		/// <summary>
		/// The cast holds because the constructor only accepts a ScatterChart as owner.
		/// </summary>
		internal ScatterChart OwnerChart() => (ScatterChart) GetOwner();

		#endregion

		#endregion

		#region ChartSeriesCollection

		protected override ScatterChartSeries CreateItem()
		{
			var result = new ScatterChartSeries();

			// A new series takes the chart's Octant only when the chart has an owner and belongs
			// to a group; otherwise it keeps the series default.
			if (OwnerChart()?.Charts != null)
				result.Octant = OwnerChart().GetOctant();

			return result;
		}

		#endregion
	}
}
