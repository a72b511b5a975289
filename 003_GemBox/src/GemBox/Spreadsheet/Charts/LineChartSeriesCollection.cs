/*
 * Collects a line chart's series. Each newly created series takes the owning chart's octant when
 * that chart has a non-null Charts collection.
 */
namespace GemBox.Spreadsheet.Charts
{
	public sealed class LineChartSeriesCollection
	: 
	ChartSeriesCollection<LineChartSeries>
	{
		#region LineChartSeriesCollection

		internal LineChartSeriesCollection(LineChart owner) : base(owner) {}

		#region Properties

		internal LineChart OwnerChart() => (LineChart) GetOwner();

		#endregion

		#endregion

		#region ChartSeriesCollection

		protected override LineChartSeries CreateItem()
		{
			var result = new LineChartSeries();
			
			// If the owner or its Charts is null, Octant is left unassigned on the new series.
			if (OwnerChart()?.Charts != null)
				result.Octant = OwnerChart().GetOctant();

			return result;
		}

		#endregion
	}
}
